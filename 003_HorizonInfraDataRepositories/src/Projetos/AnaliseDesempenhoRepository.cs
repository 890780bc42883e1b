/*
 * Builds a day-by-day series for one planning, covering every calendar day from its start date to
 * its end date. Each entry holds that day's planned value from "Analítica" tasks, the payable and
 * receivable amounts tied to those tasks, and running totals of all three. A new context from the
 * factory loads the planning with its tasks, then the associations for those task ids, and the
 * days are then summed in memory.
 */
using Horizon.Application.DTOs.Planejamentos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.Projetos;

public class AnaliseDesempenhoRepository : IAnaliseDesempenhoRepository
{
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public AnaliseDesempenhoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<ResultadoDiarioEVM>> GerarAnaliseDiariaAsync(int planejamentoId)
    {
        // Each call gets its own context, which is disposed when the method returns.
        await using var _context = await _dbContextFactory.CreateDbContextAsync();

        var planejamento = await _context.Planejamentos
            .Include(p => p.Tarefas)
                .ThenInclude(tp => tp.TarefaProjeto)
            .FirstOrDefaultAsync(p => p.Id == planejamentoId);

        // A missing planning or a missing start or end date gives an empty list, not an exception.
        if (planejamento == null || !planejamento.DataInicio.HasValue || !planejamento.DataTermino.HasValue)
            return new List<ResultadoDiarioEVM>();

        var tarefasAnaliticas = planejamento.Tarefas.Where(t => t.TarefaProjeto.Tipo == "Analítica").ToList();
        var idsTarefas = tarefasAnaliticas.Select(t => t.TarefaProjetoId).ToList();

        var associacoesPagar = await _context.AssociacoesTarefasPagar
            .Include(a => a.ParcelaTituloPagar)
                .ThenInclude(p => p.TituloPagar)
            .Where(a => idsTarefas.Contains(a.TarefaProjetoId))
            .ToListAsync();

        var associacoesReceber = await _context.AssociacoesTarefasReceber
            .Include(a => a.ParcelaTituloReceber)
                .ThenInclude(p => p.TituloReceber)
            .Where(a => idsTarefas.Contains(a.TarefaProjetoId))
            .ToListAsync();

        var resultados = new List<ResultadoDiarioEVM>();
        // Only the date part is used, and both ends are included. A start on the 1st and an end on
        // the 3rd gives three entries. An end before the start gives none.
        var dataAtual = planejamento.DataInicio.Value.Date;
        var dataFim = planejamento.DataTermino.Value.Date;

        decimal acumuladoPlanejado = 0;
        decimal acumuladoDespesa = 0;
        decimal acumuladoReceita = 0;

        while (dataAtual <= dataFim)
        {
            var resultadoDia = new ResultadoDiarioEVM
            {
                Data = dataAtual,
                PlanejadoDiario = tarefasAnaliticas
                    .Where(t => dataAtual >= t.DataInicio.Date && dataAtual <= t.DataTermino.Date)
                    .Sum(t => t.ValorDiarioPlanejado),

                DespesaRealizadaDiaria = associacoesPagar
                    .Where(a => a.ParcelaTituloPagar.TituloPagar.DataEmissao.HasValue && a.ParcelaTituloPagar.TituloPagar.DataEmissao.Value.Date == dataAtual)
                    .Sum(a => a.ValorAssociado),

                ReceitaRealizadaDiaria = associacoesReceber
                    .Where(a => a.ParcelaTituloReceber.TituloReceber.DataEmissao.HasValue && a.ParcelaTituloReceber.TituloReceber.DataEmissao.Value.Date == dataAtual)
                    .Sum(a => a.ValorAssociado)
            };

            // With daily values of 10, 0 and 5, the cumulative values are 10, 10 and 15.
            acumuladoPlanejado += resultadoDia.PlanejadoDiario;
            acumuladoDespesa += resultadoDia.DespesaRealizadaDiaria;
            acumuladoReceita += resultadoDia.ReceitaRealizadaDiaria;

            resultadoDia.PlanejadoAcumulado = acumuladoPlanejado;
            resultadoDia.DespesaRealizadaAcumulada = acumuladoDespesa;
            resultadoDia.ReceitaRealizadaAcumulada = acumuladoReceita;

            resultados.Add(resultadoDia);
            dataAtual = dataAtual.AddDays(1);
        }

        return resultados;
    }
}
