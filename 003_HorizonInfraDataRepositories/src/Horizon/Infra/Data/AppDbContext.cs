/*
 * Holds the Entity Framework model for every module of the application: each DbSet below exposes
 * one entity type, and the repositories read and write through these sets. Two overrides adjust
 * what the conventions produce. ConfigureConventions gives every decimal property the same
 * precision. OnModelCreating pairs the credit card with its current account through a foreign key
 * whose name the conventions would not match.
 */
using Horizon.Domain.Entities;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Entities.Projetos;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Infra.Data;

/// <summary>
/// The SQLite database of Horizon Desk. Keys, foreign keys and cascades come from the entities'
/// conventions; only what the conventions can't see is configured below.
/// </summary>
public class AppDbContext(DbContextOptions<AppDbContext> options) : DbContext(options)
{
    /// <summary>
    /// Each property returns Set&lt;T&gt;() on every access instead of holding a set of its own,
    /// and by convention the property name becomes the table name. For example, Configuracoes below
    /// maps to the "Configuracoes" table that the migration creates.
    /// </summary>
    public DbSet<Titularidade> Titularidades => Set<Titularidade>();
    public DbSet<Banco> Bancos => Set<Banco>();
    public DbSet<Documento> Documentos => Set<Documento>();
    public DbSet<Cliente> Clientes => Set<Cliente>();
    public DbSet<Credor> Credores => Set<Credor>();
    public DbSet<ChavePixCliente> ChavesPixClientes => Set<ChavePixCliente>();
    public DbSet<ChavePixCredor> ChavesPixCredores => Set<ChavePixCredor>();
    public DbSet<CentroCusto> CentroCustos => Set<CentroCusto>();
    public DbSet<PlanoFinanceiro> PlanosFinanceiros => Set<PlanoFinanceiro>();
    public DbSet<ContaBanco> ContasBanco => Set<ContaBanco>();
    public DbSet<ContaCaixa> ContasCaixas => Set<ContaCaixa>();

    /// <summary>
    /// Payables: the title, its instalments and what hangs off an instalment (settlements, payment
    /// forms, additions and discounts, splits, withholdings), plus the creditor advance.
    /// </summary>
    public DbSet<TituloPagar> TitulosPagar => Set<TituloPagar>();
    public DbSet<ParcelaTituloPagar> ParcelasTitulosPagar => Set<ParcelaTituloPagar>();
    public DbSet<BaixaTituloPagar> BaixasTitulosPagar => Set<BaixaTituloPagar>();
    public DbSet<FormaPagamentoParcelaPagar> FormasPagamentoParcelasPagar => Set<FormaPagamentoParcelaPagar>();
    public DbSet<AcrescimoDescontoParcelaPagar> AcrescimosDescontosParcelasPagar => Set<AcrescimoDescontoParcelaPagar>();
    public DbSet<RateioPlanoPagar> RateiosPlanosPagar => Set<RateioPlanoPagar>();
    public DbSet<RateioCentroCustoPagar> RateiosCentrosCustoPagar => Set<RateioCentroCustoPagar>();
    public DbSet<RetencaoTituloPagar> RetencoesTitulosPagar => Set<RetencaoTituloPagar>();
    public DbSet<CredorAdiantado> CredoresAdiantados => Set<CredorAdiantado>();

    /// <summary>
    /// Receivables mirror the payables group one for one, with customers in place of creditors.
    /// </summary>
    public DbSet<TituloReceber> TitulosReceber => Set<TituloReceber>();
    public DbSet<ParcelaTituloReceber> ParcelasTitulosReceber => Set<ParcelaTituloReceber>();
    public DbSet<BaixaTituloReceber> BaixasTitulosReceber => Set<BaixaTituloReceber>();
    public DbSet<FormaRecebimentoParcelaReceber> FormasRecebimentoParcelasReceber => Set<FormaRecebimentoParcelaReceber>();
    public DbSet<AcrescimoDescontoParcelaReceber> AcrescimosDescontosParcelasReceber => Set<AcrescimoDescontoParcelaReceber>();
    public DbSet<RateioPlanoReceber> RateiosPlanosReceber => Set<RateioPlanoReceber>();
    public DbSet<RateioCentroCustoReceber> RateiosCentrosCustoReceber => Set<RateioCentroCustoReceber>();
    public DbSet<RetencaoTituloReceber> RetencoesTitulosReceber => Set<RetencaoTituloReceber>();
    public DbSet<ClienteAdiantado> ClientesAdiantados => Set<ClienteAdiantado>();

    /// <summary>
    /// Cash and bank movements, with their two kinds of split, transfers between accounts and
    /// reconciled entries.
    /// </summary>
    public DbSet<MovimentacaoFinanceira> MovimentacoesFinanceiras => Set<MovimentacaoFinanceira>();
    public DbSet<RateioPlanoMovimentacao> RateiosPlanosMovimentacao => Set<RateioPlanoMovimentacao>();
    public DbSet<RateioCentroCustoMovimentacao> RateiosCentrosCustoMovimentacao => Set<RateioCentroCustoMovimentacao>();
    public DbSet<TransferenciaConta> TransferenciasContas => Set<TransferenciaConta>();
    public DbSet<LancamentoConciliado> LancamentosConciliados => Set<LancamentoConciliado>();

    public DbSet<CartaoCredito> CartoesCredito => Set<CartaoCredito>();
    public DbSet<LancamentoCartaoCredito> LancamentosCartaoCredito => Set<LancamentoCartaoCredito>();

    /// <summary>
    /// Projects, their plans, tasks and units of measure, and the links from tasks to payable or
    /// receivable instalments.
    /// </summary>
    public DbSet<Projeto> Projetos => Set<Projeto>();
    public DbSet<TarefaProjeto> TarefasProjeto => Set<TarefaProjeto>();
    public DbSet<Planejamento> Planejamentos => Set<Planejamento>();
    public DbSet<TarefaPlanejamento> TarefasPlanejamento => Set<TarefaPlanejamento>();
    public DbSet<UnidadeMedida> UnidadesMedida => Set<UnidadeMedida>();
    public DbSet<AssociacaoTarefaParcelaPagar> AssociacoesTarefasPagar => Set<AssociacaoTarefaParcelaPagar>();
    public DbSet<AssociacaoTarefaParcelaReceber> AssociacoesTarefasReceber => Set<AssociacaoTarefaParcelaReceber>();

    public DbSet<ConfiguracaoApp> Configuracoes => Set<ConfiguracaoApp>();

    /// <summary>
    /// Runs before the model is built, so the rule reaches every decimal property in every entity
    /// (ValorTotal, split values, percentages) unless a property configures its own precision.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Money: values are rounded to cents by the repositories.
        configurationBuilder.Properties<decimal>().HavePrecision(18, 2);
    }

    /// <summary>
    /// WithMany() is called without a navigation, so ContaBanco keeps no collection of its cards.
    /// Without this mapping the ContaBanco navigation would get a shadow foreign key of its own,
    /// separate from ContaCorrenteId.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The card's current account is ContaCorrenteId, a name the conventions don't pair with
        // the ContaBanco navigation.
        modelBuilder.Entity<CartaoCredito>()
            .HasOne(c => c.ContaBanco)
            .WithMany()
            .HasForeignKey(c => c.ContaCorrenteId);
    }
}
