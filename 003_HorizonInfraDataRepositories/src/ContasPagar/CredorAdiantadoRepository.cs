/*
 * Stores and queries advance credits held for creditors, each tied to an ownership record, and
 * turns part of a credit into a payable title that is already settled. Every method opens its own
 * context from the factory and disposes it on return, so returned entities are not tracked and
 * calls share no state. Listing keeps only positive balances, saving picks insert or update by
 * key, and removal ignores unknown ids. Consumption checks the balance, finds or creates a
 * write-off cash account for the ownership, builds a one-installment paid title with its
 * write-off, lowers both account and credit, and saves everything in one call.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data.Repositories.ContasPagar;

public class CredorAdiantadoRepository : ICredorAdiantadoRepository
{
    /// <summary>
    /// A factory is used instead of a shared context, so each call gets a fresh unit of work.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;

    public CredorAdiantadoRepository(IDbContextFactory<AppDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<List<CredorAdiantado>> BuscarFiltradoAsync(int? credorId, int? titularidadeId)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // AsNoTracking suits this read-only listing, and the includes load creditor and ownership
        // so callers can still read them after the context is disposed.
        var query = context.CredoresAdiantados
            .Include(c => c.Credor)
            .Include(c => c.Titularidade)
            .AsNoTracking()
            .Where(c => c.ValorCredito > 0) // Traz apenas o que tem saldo!
            .AsQueryable();

        // A null, zero or negative id means no filter is applied on that field.
        if (credorId.HasValue && credorId.Value > 0)
            query = query.Where(c => c.CredorId == credorId.Value);

        if (titularidadeId.HasValue && titularidadeId.Value > 0)
            query = query.Where(c => c.TitularidadeId == titularidadeId.Value);

        return await query.OrderByDescending(c => c.DataRegistro).ToListAsync();
    }

    public async Task SalvarAsync(CredorAdiantado adiantado)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        
        // Id 0 marks a new row. Otherwise Update attaches the object and marks it modified,
        // because this fresh context never loaded it.
        if (adiantado.Id == 0)
            context.CredoresAdiantados.Add(adiantado);
        else
            context.CredoresAdiantados.Update(adiantado);

        await context.SaveChangesAsync();
    }

    public async Task RemoverAsync(int id)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();
        // An unknown id does nothing and raises no error.
        var item = await context.CredoresAdiantados.FindAsync(id);
        if (item != null)
        {
            context.CredoresAdiantados.Remove(item);
            await context.SaveChangesAsync();
        }
    }

    public async Task ConsumirCreditoGerandoTituloAsync(ConsumirCreditoAdiantadoCommand comando)
    {
        await using var context = await _dbContextFactory.CreateDbContextAsync();

        // 1. Busca o crédito original para ver a Titularidade e Saldo
        var credito = await context.CredoresAdiantados.FindAsync(comando.CredorAdiantadoId);
        // A missing credit and a short balance raise the same error. With a balance of 100,
        // abating 100 passes and leaves 0, which the listing then hides.
        if (credito == null || credito.ValorCredito < comando.ValorAbater)
            throw new InvalidOperationException("Saldo de crédito insuficiente para este abatimento.");

        // 2. Busca (ou cria) uma Conta Caixa Virtual para a Titularidade
        var contaAbatimento = await context.ContasCaixas
            .FirstOrDefaultAsync(c => c.TitularidadeId == credito.TitularidadeId && c.NumeroConta.StartsWith("ABT-"));

        if (contaAbatimento == null)
        {
            contaAbatimento = new Domain.Entities.Essenciais.ContaCaixa
            {
                TitularidadeId = credito.TitularidadeId,
                NomeConta = "Conta Abatimento",
                NumeroConta = $"ABT-{credito.TitularidadeId}",
                DataInicializacao = DateTime.Today,
                SaldoInicial = 0,
                SaldoAtual = 0 // Vamos decrementar abaixo
            };
            context.ContasCaixas.Add(contaAbatimento);
        }

        // 3. Cria o TÍTULO DE PAGAR Virtual
        var tituloGerado = new TituloPagar
        {
            Codigo = comando.CodigoTituloGerado,
            CredorId = comando.CredorDestinoId,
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

        // Como a base exige 1 Parcela pelo menos, cria a parcela quitada virtual
        var parcelaVirtual = new ParcelaTituloPagar
        {
            NumeroParcela = 1,
            DataVencimento = tituloGerado.DataPrimeiroVencimento,
            ValorParcela = tituloGerado.ValorLiquido,
            ValorLiquidoIncremental = tituloGerado.ValorLiquido,
            Quitada = true
        };
        // Adding the installment through the title lets the save insert both rows and link them.
        tituloGerado.Parcelas.Add(parcelaVirtual);

        context.TitulosPagar.Add(tituloGerado);

        // 4. Cria a BAIXA com Tipo = Abatimento e afeta a conta virtual que nós criamos
        var baixa = new BaixaTituloPagar
        {
            Parcela = parcelaVirtual,
            TipoBaixa = Domain.Enuns.TipoBaixaPagar.Abatimento.ToString(),
            DataBaixa = tituloGerado.DataEmissao ?? DateTime.Today,
            ValorBruto = tituloGerado.ValorBruto,
            ValorLiquido = tituloGerado.ValorLiquido,
            ContaCaixa = contaAbatimento,
            Observacao = $"Consumo de crédito de Fomento (Adiantamento Origem ID: {credito.Id})"
        };

        // The write-off refers to the installment and the account by navigation, so their keys are
        // filled in during the save.
        context.BaixasTitulosPagar.Add(baixa);
        
        // Desconta o valor da conta virtual
        contaAbatimento.SaldoAtual -= baixa.ValorLiquido;
        // A newly created account is already tracked as added, so only an account found in the
        // database is marked for update.
        if (contaAbatimento.Id != 0) context.Update(contaAbatimento);

        // 5. Deduz o valor do Crédito Inicial!
        credito.ValorCredito -= baixa.ValorLiquido;
        // For example, a credit of 500 with 200 abated keeps 300.
        context.Update(credito);

        await context.SaveChangesAsync();
    }
}
