/*
 * Checks, through the program's services, how a plan's schedule follows the project's task tree.
 * It also checks how the daily analysis accumulates planned and realized values, and how linking
 * payable and receivable installments to tasks is capped by each installment's value. Each test
 * builds its data through a fresh CenarioProjetos, which is disposed after the test.
 */
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Services.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Tests.Projetos;

/// <summary>
/// The rules the Projetos screens rest on, through the program's services.
/// </summary>
public class ProjetosRegrasTests : IAsyncLifetime
{
    /// <summary>
    /// Every date in these tests is an offset from the scenario's start.
    /// </summary>
    private static readonly DateTime Dia2 = CenarioProjetos.Inicio;

    private readonly CenarioProjetos c = new();

    public Task InitializeAsync() => Task.CompletedTask;
    public Task DisposeAsync() => c.DisposeAsync().AsTask();

    [Fact]
    public async Task Sincronizar_o_plano_segue_a_arvore_do_projeto()
    {
        var projeto = c.Projeto();
        var outro = c.Projeto("002", "Galpão Norte");
        var plano = await c.Planejamento(projeto, "Cronograma A", Dia2, Dia2.AddDays(29));
        var planos = c.Servico<PlanejamentoService>();
        var tarefas = c.Servico<TarefaPlanejamentoService>();

        // A task added to the project later: the EAP totals take it in, group "1" does not claim "10".
        await c.Servico<TarefaProjetoService>().SalvarAsync(new SalvarTarefaProjetoCommand(0, projeto, "10", "Analítica", "Limpeza", c.Unidade("vb"), 1, 50, 0));
        using (var db = c.Fabrica.CreateDbContext())
        {
            // 650 is 500 + 100 + the new task's 50.
            Assert.Equal(650m, db.Projetos.Find(projeto)!.ValorEstimado);
            Assert.Equal((500m, 100m, 50m), (Total(db, "1"), Total(db, "2"), Total(db, "10")));
        }

        // Dates set before syncing again are kept; syncing adds only what is missing, with the plan's dates.
        var cronograma = await tarefas.ObterPorPlanejamentoAsync(plano);
        // Before syncing, the plan holds only the five tasks of the tree it was created with.
        Assert.Equal(new[] { "1", "1.1", "1.2", "2", "2.1" }, cronograma.Select(t => t.TarefaProjeto!.Mascara));
        await SalvarDatas(cronograma.Single(t => t.TarefaProjeto!.Mascara == "1.1"), new(2026, 3, 10), new(2026, 3, 12));
        // Syncing twice adds task 10 only once, giving six entries, and the dates set on 1.1
        // survive.
        await planos.SincronizarEAPAsync(plano);
        await planos.SincronizarEAPAsync(plano);
        cronograma = await tarefas.ObterPorPlanejamentoAsync(plano);
        Assert.Equal(6, cronograma.Count);
        Assert.All(cronograma, t => Assert.Equal(projeto, t.TarefaProjeto!.ProjetoId));
        var limpeza = cronograma.Single(t => t.TarefaProjeto!.Mascara == "10");
        // The task added by the sync takes the plan's whole span, from its first day to its
        // thirtieth.
        Assert.Equal((Dia2, Dia2.AddDays(29)), (limpeza.DataInicio, limpeza.DataTermino));
        Assert.Equal(new DateTime(2026, 3, 10), cronograma.Single(t => t.TarefaProjeto!.Mascara == "1.1").DataInicio);

        // Groups take their children's earliest start and latest end, and only their own children.
        await SalvarDatas(cronograma.Single(t => t.TarefaProjeto!.Mascara == "1.2"), new(2026, 3, 4), new(2026, 3, 6));
        await SalvarDatas(limpeza, new(2026, 3, 20), new(2026, 3, 25));
        cronograma = await tarefas.ObterPorPlanejamentoAsync(plano);
        var grupo = cronograma.Single(t => t.TarefaProjeto!.Mascara == "1");
        // Group 1 takes 1.2's start and 1.1's end. Task 10's later dates do not widen it, even
        // though its mask begins with 1.
        Assert.Equal((new DateTime(2026, 3, 4), new DateTime(2026, 3, 12)), (grupo.DataInicio, grupo.DataTermino));

        // The other project's plan gets only its own tree.
        var planoOutro = await c.Planejamento(outro, "Cronograma B", Dia2, Dia2.AddDays(9));
        // The second plan's five entries all belong to the other project, and the first plan still
        // has six.
        Assert.Equal(5, (await tarefas.ObterPorPlanejamentoAsync(planoOutro)).Count(t => t.TarefaProjeto!.ProjetoId == outro));
        Assert.Equal(6, (await tarefas.ObterPorPlanejamentoAsync(plano)).Count);
    }

    [Fact]
    public async Task Analise_diaria_acumula_o_planejado_e_o_realizado()
    {
        var projeto = c.Projeto();
        c.Projeto("002", "Galpão Norte");
        var plano = await c.Planejamento(projeto, "Cronograma A", Dia2, Dia2.AddDays(4));
        var cronograma = await c.Servico<TarefaPlanejamentoService>().ObterPorPlanejamentoAsync(plano);
        // 1.1 (300) runs three days: 100 a day; 1.2 (200) and 2.1 (100) the whole five: 40 and 20 a day.
        await SalvarDatas(cronograma.Single(t => t.TarefaProjeto!.Mascara == "1.1"), Dia2, Dia2.AddDays(2));

        // Each call gives a payable and a receivable. The analysis below shows the first pair on
        // day 1 and the second on day 3.
        var (pagar1, receber1) = c.Titulos(Dia2.AddDays(1), 1000m, "T01");
        var (pagar2, _) = c.Titulos(Dia2.AddDays(3), 1000m, "T02");
        var associacoes = c.Servico<AssociacaoFinanceiraService>();
        await associacoes.AssociarParcelaPagarAsync(new(0, c.Tarefa("1.1"), pagar1, 120m));
        await associacoes.AssociarParcelaPagarAsync(new(0, c.Tarefa("2.1"), pagar2, 30m));
        await associacoes.AssociarParcelaReceberAsync(new(0, c.Tarefa("1.2"), receber1, 450m));
        // A task of another project is not in this plan.
        await associacoes.AssociarParcelaPagarAsync(new(0, c.Tarefa("1.1", "002"), pagar1, 500m));

        var analise = c.Servico<AnaliseDesempenhoService>();
        var dias = await analise.GerarAnaliseDiariaAsync(plano);
        Assert.Equal(Enumerable.Range(0, 5).Select(d => Dia2.AddDays(d)), dias.Select(d => d.Data));
        // Days 0 to 2: 100 + 40 + 20 = 160. Days 3 and 4: 40 + 20 = 60.
        Assert.Equal(new[] { 160m, 160m, 160m, 60m, 60m }, dias.Select(d => d.PlanejadoDiario));
        Assert.Equal(new[] { 160m, 320m, 480m, 540m, 600m }, dias.Select(d => d.PlanejadoAcumulado));
        // 120 and 30 land on their titles' days. The 500 linked to the other project's 1.1 is not
        // counted.
        Assert.Equal(new[] { 0m, 120m, 0m, 30m, 0m }, dias.Select(d => d.DespesaRealizadaDiaria));
        Assert.Equal(new[] { 0m, 120m, 120m, 150m, 150m }, dias.Select(d => d.DespesaRealizadaAcumulada));
        // The 450 received on day 1 carries through to the last day.
        Assert.Equal(new[] { 0m, 450m, 450m, 450m, 450m }, dias.Select(d => d.ReceitaRealizadaAcumulada));

        // A plan id that does not exist yields no days.
        Assert.Empty(await analise.GerarAnaliseDiariaAsync(plano + 100));
    }

    [Fact]
    public async Task Associacao_e_recusada_alem_do_saldo_da_parcela()
    {
        c.Projeto();
        var (pagar, receber) = c.Titulos(Dia2, 1000m);
        var servico = c.Servico<AssociacaoFinanceiraService>();
        // Links to the test's payable unless another installment id is given.
        Task Pagar(string tarefa, decimal valor, int parcela = 0) => servico.AssociarParcelaPagarAsync(new(0, c.Tarefa(tarefa), parcela == 0 ? pagar : parcela, valor));
        // Awaits the task that was already started and compares the thrown message exactly.
        async Task Recusada(Task associar, string mensagem) => Assert.Equal(mensagem, (await Assert.ThrowsAnyAsync<Exception>(() => associar)).Message);
        const string AlemDoSaldo = "O valor desejado ultrapassa o saldo disponível nesta parcela.";

        // The balance counts the links of every task: 1000 - 300 - 450 leaves 250.
        await Pagar("1.1", 300m);
        await Pagar("1.2", 450m);
        await Recusada(Pagar("2.1", 250.01m), AlemDoSaldo);
        // Linking 250 leaves exactly zero, so even 0.01 more is refused.
        await Pagar("2.1", 250m);
        await Recusada(Pagar("1.1", 0.01m), AlemDoSaldo);

        // Unlinking frees its value again.
        var primeira = (await servico.ObterAssociacoesPagarPorTarefaAsync(c.Tarefa("1.1"))).Single();
        await servico.RemoverAssociacaoPagarAsync(primeira.Id);
        // Removing 1.1's 300 frees it, so 1.2 now holds 450 + 300 = 750.
        await Pagar("1.2", 300m);
        Assert.Equal(750m, (await servico.ObterAssociacoesPagarPorTarefaAsync(c.Tarefa("1.2"))).Sum(a => a.ValorAssociado));

        await Recusada(Pagar("1.1", 0m), "O Valor Associado deve ser maior que zero.");
        await Recusada(Pagar("1.1", 10m, parcela: 999), "Parcela não encontrada.");
        // The receivable has its own balance. Nothing has used it yet, so 1000 fits and 1000.01
        // does not.
        await Recusada(servico.AssociarParcelaReceberAsync(new(0, c.Tarefa("1.1"), receber, 1000.01m)), AlemDoSaldo);
        await servico.AssociarParcelaReceberAsync(new(0, c.Tarefa("1.1"), receber, 1000m));

        using var db = c.Fabrica.CreateDbContext();
        // Payable links: 450 + 250 + 300 = 1000, the whole installment.
        Assert.Equal(1000m, db.AssociacoesTarefasPagar.Sum(a => a.ValorAssociado));
        Assert.Equal(1000m, db.AssociacoesTarefasReceber.Sum(a => a.ValorAssociado));
    }

    /// <summary>
    /// Looks up a task by mask within project 001 only, since the second project repeats the same
    /// masks.
    /// </summary>
    private static decimal Total(Horizon.Infra.Data.AppDbContext db, string mascara) =>
        db.TarefasProjeto.Single(t => t.Mascara == mascara && t.Projeto!.Codigo == "001").ValorTotal;

    /// <summary>
    /// Saves only the start and end dates. The plan and task ids are passed back unchanged from the
    /// entry.
    /// </summary>
    private Task SalvarDatas(Horizon.Domain.Entities.Projetos.TarefaPlanejamento tarefa, DateTime inicio, DateTime fim) =>
        c.Servico<TarefaPlanejamentoService>().SalvarDatasAsync(new SalvarTarefaPlanejamentoCommand(tarefa.Id, tarefa.PlanejamentoId, tarefa.TarefaProjetoId, inicio, fim, 0, 0));
}
