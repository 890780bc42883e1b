/*
 * Reads and writes customer advance credits through Entity Framework Core, and each method opens
 * its own short-lived context from the factory, so no tracked entities carry over between calls.
 * Filtered reads return only credits with a positive balance, newest first. Saving inserts or
 * updates depending on whether the Id is zero. Consuming a credit checks its balance, finds or
 * creates the holder's abatement cash account, and records a one-instalment receivable title
 * settled against that account. It then moves the amount from the credit to the account and
 * commits everything in a single SaveChangesAsync.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasReceber;

public class ClienteAdiantadoRepository : IClienteAdiantadoRepository
{
    /// <summary>
    /// Contexts are created per call and disposed at the end of each method, so entities returned
    /// here are detached.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public ClienteAdiantadoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<ClienteAdiantado>> BuscarFiltradoAsync(int? clienteId, int? titularidadeId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        
        var query = context.ClientesAdiantados
            .Include(c => c.Cliente)
            .Include(c => c.Titularidade)
            .AsNoTracking()
            .Where(c => c.ValorCredito > 0); // Só mostra quem tem crédito

        // Zero or negative ids are treated as no filter, so clienteId 0 returns credits for every
        // client.
        if (clienteId.HasValue && clienteId.Value > 0)
            query = query.Where(c => c.ClienteId == clienteId.Value);

        if (titularidadeId.HasValue && titularidadeId.Value > 0)
            query = query.Where(c => c.TitularidadeId == titularidadeId.Value);

        // Cliente and Titularidade are loaded untracked; editing the returned objects changes
        // nothing until they are passed to SalvarAsync.
        return await query.OrderByDescending(c => c.DataRegistro).ToListAsync();
    }

    public async Task SalvarAsync(ClienteAdiantado adiantado)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // An Id of 0 means the row was never stored; any other Id is attached as modified, so
        // every column is written back.
        if (adiantado.Id == 0)
        {
            context.ClientesAdiantados.Add(adiantado);
        }
        else
        {
            context.ClientesAdiantados.Update(adiantado);
        }
        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        var entidade = await context.ClientesAdiantados.FindAsync(id);
        // An unknown id is ignored without saving or throwing.
        if (entidade != null)
        {
            context.ClientesAdiantados.Remove(entidade);
            await context.SaveChangesAsync();
        }
    }

    public async Task ConsumirCreditoGerandoTituloAsync(ConsumirCreditoAdiantadoCommand comando)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // 1. Valida se o crédito existe e se tem saldo
        var credito = await context.ClientesAdiantados.FindAsync(comando.ClienteAdiantadoId);
        // A missing credit and a short balance raise the same exception, and an equal balance
        // passes: a credit of 200 can abate exactly 200.
        if (credito == null || credito.ValorCredito < comando.ValorAbater)
            throw new InvalidOperationException("Saldo de crédito insuficiente para este abatimento.");

        // 2. Busca ou Cria a Conta do Abatimento
        var contaAbatimento = await context.ContasCaixas
            .FirstOrDefaultAsync(c => c.TitularidadeId == credito.TitularidadeId && c.NumeroConta.StartsWith("ABT-"));

        // The account is matched by holder and the ABT- prefix, and a new one is numbered
        // ABT-{holder id}, so later calls for the same holder reuse it.
        if (contaAbatimento == null)
        {
            contaAbatimento = new ContaCaixa
            {
                TitularidadeId = credito.TitularidadeId,
                NomeConta = "Conta Abatimento",
                NumeroConta = $"ABT-{credito.TitularidadeId}",
                DataInicializacao = DateTime.Today,
                SaldoInicial = 0,
                SaldoAtual = 0
            };
            context.ContasCaixas.Add(contaAbatimento);
        }

        // 3. Gera o Título de Receber
        var tituloAbatimento = new TituloReceber
        {
            Codigo = comando.CodigoTituloGerado,
            ClienteId = comando.ClienteDestinoId,
            TitularidadeId = credito.TitularidadeId,
            DocumentoId = comando.DocumentoId,
            NumeroDocumento = comando.NumeroDocumento,
            DataEmissao = comando.DataEmissao,
            DataPrimeiroVencimento = comando.DataVencimento,
            ValorBruto = comando.ValorAbater,
            ValorLiquido = comando.ValorAbater,
            NumeroParcelas = 1,
            Observacoes = comando.Observacoes
        };

        // The single instalment carries the full net value and is already marked settled, so the
        // title is closed as soon as it is created.
        var parcela = new ParcelaTituloReceber
        {
            NumeroParcela = 1,
            DataVencimento = tituloAbatimento.DataPrimeiroVencimento,
            ValorParcela = tituloAbatimento.ValorLiquido,
            ValorLiquidoIncremental = tituloAbatimento.ValorLiquido,
            Quitada = true
        };
        tituloAbatimento.Parcelas.Add(parcela);
        context.TitulosReceber.Add(tituloAbatimento);

        // 4. Realiza a Baixa Financeira na conta de abatimento
        var baixa = new BaixaTituloReceber
        {
            Parcela = parcela,
            TipoBaixa = TipoBaixaPagar.Abatimento.ToString(),
            DataBaixa = tituloAbatimento.DataEmissao ?? DateTime.Today,
            ValorBruto = tituloAbatimento.ValorBruto,
            ValorLiquido = tituloAbatimento.ValorLiquido,
            ContaCaixa = contaAbatimento,
            Observacao = $"Consumo de crédito de Fomento (Adiantamento Origem ID: {credito.Id})"
        };
        // The settlement references the instalment and the account as objects, so their keys are
        // filled in when all rows are inserted together.
        context.BaixasTitulosReceber.Add(baixa);

        // 5. Abate os saldos
        contaAbatimento.SaldoAtual += baixa.ValorLiquido;
        // A newly created account is already tracked as Added, so it is inserted with the raised
        // balance.
        if (contaAbatimento.Id != 0) context.ContasCaixas.Update(contaAbatimento);

        // Example: a credit of 500 with 200 abated leaves 300, and the offset account, debited by
        // the 500 advance, moves from -500 to -300. At exactly zero the credit drops out of BuscarFiltradoAsync.
        credito.ValorCredito -= baixa.ValorLiquido;
        context.Update(credito);

        // Title, instalment, settlement and both balance changes are committed in one call, so a
        // failure here leaves none of them stored.
        await context.SaveChangesAsync();
    }
}
