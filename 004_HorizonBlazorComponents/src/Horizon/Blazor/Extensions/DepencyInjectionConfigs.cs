/*
 * Registers the application's data access and service layers in the dependency injection
 * container, grouped by financial area. The repository registrations come first and map each
 * interface from the Application layer to its implementation in Infra.Data, so services that ask
 * for an interface get that implementation. The services follow, each registered under its own
 * concrete class, so components and other services inject the class itself. Every registration
 * uses the scoped lifetime, and the method hands back the same collection so the call can be
 * chained during startup.
 */
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios;
using Horizon.Application.Interfaces.Repositories.CartoesCredito;
using Horizon.Application.Interfaces.Repositories.CartoesCredito.Relatorios;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar.Relatorios;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Application.Interfaces.Repositories.ContasReceber.Relatorios;
using Horizon.Application.Interfaces.Repositories.Essenciais;
using Horizon.Application.Interfaces.Repositories.Essenciais.Relatorios;
using Horizon.Application.Interfaces.Repositories.FluxosCaixa;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos.Relatorios;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Application.Services.CaixasBanco.Relatorios;
using Horizon.Application.Services.CartoesCredito;
using Horizon.Application.Services.CartoesCredito.Relatorios;
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Application.Services.ContasReceber;
using Horizon.Application.Services.ContasReceber.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.Essenciais.Relatorios;
using Horizon.Application.Services.FluxosCaixa;
using Horizon.Application.Services.FormasPagamentoRecebimento;
using Horizon.Application.Services.Projetos;
using Horizon.Application.Services.Projetos.Relatorios;
using Horizon.Blazor.Components.Layout;
using Horizon.Infra.Data.Repositories.CaixasBanco;
using Horizon.Infra.Data.Repositories.CaixasBanco.Relatorios;
using Horizon.Infra.Data.Repositories.CartoesCredito;
using Horizon.Infra.Data.Repositories.CartoesCredito.Relatorios;
using Horizon.Infra.Data.Repositories.ContasPagar;
using Horizon.Infra.Data.Repositories.ContasPagar.Relatorios;
using Horizon.Infra.Data.Repositories.ContasReceber;
using Horizon.Infra.Data.Repositories.ContasReceber.Relatorios;
using Horizon.Infra.Data.Repositories.Essenciais;
using Horizon.Infra.Data.Repositories.Essenciais.Relatorios;
using Horizon.Infra.Data.Repositories.FluxosCaixa;
using Horizon.Infra.Data.Repositories.FormasPagamentoRecebimento;
using Horizon.Infra.Data.Repositories.Projetos;
using Horizon.Infra.Data.Repositories.Projetos.Relatorios;

using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

namespace Horizon.Blazor.Extensions;

/// <summary>
/// Static holder for the extension method below; it keeps no state of its own, so calling the
/// method has no effect beyond the registrations it adds to the collection passed in.
/// </summary>
public static class DepencyInjectionConfigs
{
    /// <summary>
    /// Extension on IServiceCollection that only appends service descriptors and builds nothing. It
    /// must run before the service provider is built, because registrations added afterwards are
    /// not seen by that provider. AddScoped does not check for duplicates. Calling this method
    /// twice adds every descriptor a second time: a single resolution then gets the last one, and
    /// an IEnumerable of the type gets both.
    /// </summary>
    public static IServiceCollection Dependencias(this IServiceCollection services)
    {
        #region FluxosCaixa
        // Repositories are registered before services here, but that order does not matter to the
        // container. It resolves constructor dependencies only when an instance is first
        // requested, so a service may be listed before or after the repositories it needs.
        services.AddScoped<IFluxoCaixaDashboardRepository, FluxoCaixaDashboardRepository>();
        #endregion

        #region CaixasBanco
        // Each CaixasBanco interface is bound to exactly one implementation. Changing the type on
        // the right-hand side swaps the data access for every consumer of that interface without
        // touching the consumers.
        services.AddScoped<IConciliacaoRepository, ConciliacaoRepository>();
        services.AddScoped<IMovimentacaoFinanceiraRepository, MovimentacaoFinanceiraRepository>();
        services.AddScoped<ITransferenciaContaRepository, TransferenciaContaRepository>();
        // The report query repositories from the Relatorios namespaces are bound in the same way,
        // side by side with the repositories they report on. The report query services below
        // depend on these interfaces being present.
        services.AddScoped<IExtratoContaRelatorioQueryRepository, ExtratoContaRelatorioQueryRepository>();
        services.AddScoped<IConsultaSaldosRepository, ConsultaSaldosRepository>();
        services.AddScoped<ILivroCaixaRelatorioQueryRepository, LivroCaixaRelatorioQueryRepository>();
        #endregion

        #region CartoesCredito
        // Credit card repositories, including the pair that backs the card and card-entry reports
        // consumed by the CartoesCredito report services.
        services.AddScoped<ICartaoCreditoRepository, CartaoCreditoRepository>();
        services.AddScoped<ILancamentoCartaoCreditoRepository, LancamentoCartaoCreditoRepository>();
        services.AddScoped<ICartaoCreditoRelatorioQueryRepository, CartaoCreditoRelatorioQueryRepository>();
        services.AddScoped<ILancamentoCartaoCreditoRelatorioQueryRepository, LancamentoCartaoCreditoRelatorioQueryRepository>();
        #endregion

        #region ContasPagar
        // Accounts-payable bindings cover the repositories that manage titles and their
        // settlements, the credor advances and the additions and discounts. The remaining entries
        // are report query repositories for the payable reports.
        services.AddScoped<IBaixaTituloPagarRepository, BaixaTituloPagarRepository>();
        services.AddScoped<IConsultaTituloPagarRepository, ConsultaTituloPagarRepository>();
        services.AddScoped<IContasPagarRepository, ContasPagarRepository>();
        services.AddScoped<ICredorAdiantadoRepository, CredorAdiantadoRepository>();
        services.AddScoped<IContasPagarRelatorioQueryRepository, ContasPagarRelatorioQueryRepository>();
        services.AddScoped<IContasPagasRelatorioQueryRepository, ContasPagasRelatorioQueryRepository>();
        services.AddScoped<IAcrescimoDescontoPagarRepository, AcrescimoDescontoPagarRepository>();
        services.AddScoped<IBaixasTitulosPagarRelatorioQueryRepository, BaixasTitulosPagarRelatorioQueryRepository>();
        services.AddScoped<IExtratoAdiantamentoCredorRelatorioQueryRepository, ExtratoAdiantamentoCredorRelatorioQueryRepository>();
        services.AddScoped<IAcrescimosDescontosRelatorioQueryRepository, AcrescimosDescontosRelatorioQueryRepository>();
        #endregion

        #region ContasReceber
        // Accounts-receivable bindings mirror the payable block one-for-one, with clients in place
        // of credores, so a change to one side often needs the matching change on the other.
        services.AddScoped<IBaixaTituloReceberRepository, BaixaTituloReceberRepository>();
        services.AddScoped<IClienteAdiantadoRepository, ClienteAdiantadoRepository>();
        services.AddScoped<IConsultaTituloReceberRepository, ConsultaTituloReceberRepository>();
        services.AddScoped<IContasReceberRepository, ContasReceberRepository>();
        services.AddScoped<IContasReceberRelatorioQueryRepository, ContasReceberRelatorioQueryRepository>();
        services.AddScoped<IContasRecebidasRelatorioQueryRepository, ContasRecebidasRelatorioQueryRepository>();
        services.AddScoped<IAcrescimoDescontoReceberRepository, AcrescimoDescontoReceberRepository>();
        services.AddScoped<IBaixasTitulosReceberRelatorioQueryRepository, BaixasTitulosReceberRelatorioQueryRepository>();
        services.AddScoped<IExtratoAdiantamentoClienteRelatorioQueryRepository, ExtratoAdiantamentoClienteRelatorioQueryRepository>();
        services.AddScoped<IAcrescimosDescontosReceberRelatorioQueryRepository, AcrescimosDescontosReceberRelatorioQueryRepository>();
        // This concrete service is registered inside the repository block rather than with the
        // other services below. It appears nowhere else in the method, so this line is its only
        // registration, and removing it makes the service unresolvable.
        services.AddScoped<AcrescimosDescontosReceberRelatorioQueryService>();
        #endregion

        #region FormasPagamentoRecebimento
        // Single repository for payment and receipt methods. It is used by
        // FormaPagamentoRecebimentoService, which is registered further down.
        services.AddScoped<IFormaPagamentoRecebimentoRepository, FormaPagamentoRecebimentoRepository>();
        #endregion

        #region Essenciais
        // The Essenciais block binds repositories for the base records shared across the areas,
        // such as banks, cost centres, clients, credores, accounts, documents, the financial plan
        // and titularidade, each followed by its report query repository.
        services.AddScoped<IBancoRepository, BancoRepository>();
        services.AddScoped<ICentroCustoRepository, CentroCustoRepository>();
        services.AddScoped<IClienteRepository, ClienteRepository>();
        services.AddScoped<IContaBancoRepository, ContaBancoRepository>();
        services.AddScoped<IContaCaixaRepository, ContaCaixaRepository>();
        services.AddScoped<ICredorRepository, CredorRepository>();
        services.AddScoped<IDocumentoRepository, DocumentoRepository>();
        services.AddScoped<IPlanoFinanceiroRepository, PlanoFinanceiroRepository>();
        services.AddScoped<ITitularidadeRepository, TitularidadeRepository>();
        services.AddScoped<IClienteRelatorioQueryRepository, ClienteRelatorioQueryRepository>();
        services.AddScoped<IBancoRelatorioQueryRepository, BancoRelatorioQueryRepository>();
        services.AddScoped<ICredorRelatorioQueryRepository, CredorRelatorioQueryRepository>();
        services.AddScoped<IContaCaixaRelatorioQueryRepository, ContaCaixaRelatorioQueryRepository>();
        services.AddScoped<ITitularidadeRelatorioQueryRepository, TitularidadeRelatorioQueryRepository>();
        services.AddScoped<IPlanoFinanceiroRelatorioQueryRepository, PlanoFinanceiroRelatorioQueryRepository>();
        services.AddScoped<IDocumentoRelatorioQueryRepository, DocumentoRelatorioQueryRepository>();
        services.AddScoped<IContaBancoRelatorioQueryRepository, ContaBancoRelatorioQueryRepository>();
        #endregion

        #region Projetos
        // The Projetos block binds repositories for projects, their tasks and planning, the
        // financial association, the performance analysis and the units of measure, together with
        // the matching report query repositories.
        services.AddScoped<IAnaliseDesempenhoRepository, AnaliseDesempenhoRepository>();
        services.AddScoped<IAssociacaoFinanceiraRepository, AssociacaoFinanceiraRepository>();
        services.AddScoped<IPlanejamentoRepository, PlanejamentoRepository>();
        services.AddScoped<IProjetoRepository, ProjetoRepository>();
        services.AddScoped<ITarefaPlanejamentoRepository, TarefaPlanejamentoRepository>();
        services.AddScoped<ITarefaProjetoRepository, TarefaProjetoRepository>();
        services.AddScoped<IUnidadeMedidaRepository, UnidadeMedidaRepository>();
        services.AddScoped<IProjetoRelatorioQueryRepository, ProjetoRelatorioQueryRepository>();
        services.AddScoped<IUnidadeMedidaRelatorioQueryRepository, UnidadeMedidaRelatorioQueryRepository>();
        services.AddScoped<ITarefaProjetoRelatorioQueryRepository, TarefaProjetoRelatorioQueryRepository>();
        services.AddScoped<IPlanejamentoRelatorioQueryRepository, PlanejamentoRelatorioQueryRepository>();
        services.AddScoped<IAssociacaoFinanceiraRelatorioQueryRepository, AssociacaoFinanceiraRelatorioQueryRepository>();
        services.AddScoped<ITarefaPlanejamentoRelatorioQueryRepository, TarefaPlanejamentoRelatorioQueryRepository>();
        #endregion

        #region FluxosCaixa
        // Services from here on are registered by concrete type with no interface. A service whose
        // constructor asks for a repository interface missing from the block above fails with an
        // InvalidOperationException when it is first resolved, not at startup, unless the provider
        // is built with ValidateOnBuild.
        services.AddScoped<FluxoCaixaDashboardService>();
        #endregion

        #region CaixasBanco
        // These services share the scoped lifetime of the repositories they use, which keeps the
        // lifetime chain valid. Injecting any of them into a singleton would capture a scoped
        // instance, and the container rejects that when scope validation is on, as it is by
        // default in the Development environment.
        services.AddScoped<ConciliacaoService>();
        services.AddScoped<MovimentacaoFinanceiraService>();
        services.AddScoped<TransferenciaContaService>();
        // Reports come as a Query service and an Export service registered side by side. Adding a
        // new report means registering both here, plus its query repository in the block above.
        services.AddScoped<ExtratoContaRelatorioExportService>();
        services.AddScoped<ExtratoContaRelatorioQueryService>();
        services.AddScoped<ConsultaSaldosService>();
        services.AddScoped<LivroCaixaRelatorioQueryService>();
        services.AddScoped<LivroCaixaRelatorioExportService>();
        #endregion

        #region CartoesCredito
        // Credit card services; the two report pairs here use the two report query repositories
        // bound in the CartoesCredito repository block.
        services.AddScoped<CartaoCreditoService>();
        services.AddScoped<LancamentoCartaoCreditoService>();
        services.AddScoped<CartaoCreditoRelatorioQueryService>();
        services.AddScoped<CartaoCreditoRelatorioExportService>();
        services.AddScoped<LancamentoCartaoCreditoRelatorioQueryService>();
        services.AddScoped<LancamentoCartaoCreditoRelatorioExportService>();
        #endregion

        #region ContasPagar
        // Accounts-payable services, including five Query/Export report pairs, each backed by a
        // report query repository from the ContasPagar repository block.
        services.AddScoped<BaixaTituloPagarService>();
        services.AddScoped<ConsultaTituloPagarService>();
        services.AddScoped<ContasPagarService>();
        services.AddScoped<CredorAdiantadoService>();
        services.AddScoped<ContasPagarRelatorioExportService>();
        services.AddScoped<ContasPagarRelatorioQueryService>();
        services.AddScoped<ContasPagasRelatorioExportService>();
        services.AddScoped<ContasPagasRelatorioQueryService>();
        services.AddScoped<AcrescimoDescontoPagarService>();
        services.AddScoped<BaixasTitulosPagarRelatorioQueryService>();
        services.AddScoped<BaixasTitulosPagarRelatorioExportService>();
        services.AddScoped<ExtratoAdiantamentoCredorRelatorioQueryService>();
        services.AddScoped<ExtratoAdiantamentoCredorRelatorioExportService>();
        services.AddScoped<AcrescimosDescontosRelatorioQueryService>();
        services.AddScoped<AcrescimosDescontosRelatorioExportService>();
        #endregion

        #region ContasReceber
        // Accounts-receivable services. The query service for the additions-and-discounts
        // receivable report is missing from this block because it is registered at the end of the
        // ContasReceber repository block, so only its Export service appears here.
        services.AddScoped<BaixaTituloReceberService>();
        services.AddScoped<ClienteAdiantadoService>();
        services.AddScoped<ConsultaTituloReceberService>();
        services.AddScoped<ContasReceberService>();
        services.AddScoped<ContasReceberRelatorioExportService>();
        services.AddScoped<ContasReceberRelatorioQueryService>();
        services.AddScoped<ContasRecebidasRelatorioExportService>();
        services.AddScoped<ContasRecebidasRelatorioQueryService>();
        services.AddScoped<AcrescimoDescontoReceberService>();
        services.AddScoped<BaixasTitulosReceberRelatorioQueryService>();
        services.AddScoped<BaixasTitulosReceberRelatorioExportService>();
        services.AddScoped<ExtratoAdiantamentoClienteRelatorioQueryService>();
        services.AddScoped<ExtratoAdiantamentoClienteRelatorioExportService>();
        services.AddScoped<AcrescimosDescontosReceberRelatorioExportService>();
        #endregion

        #region FormasPagamentoRecebimento
        // Service over the single FormasPagamentoRecebimento repository.
        services.AddScoped<FormaPagamentoRecebimentoService>();
        #endregion

        #region Essenciais
        // Essenciais services, each resolving the matching repository bound in the Essenciais
        // repository block, plus the Query/Export pairs for their reports.
        services.AddScoped<BancoService>();
        services.AddScoped<CentroCustoService>();
        services.AddScoped<ClienteService>();
        services.AddScoped<ContaBancoService>();
        services.AddScoped<ContaCaixaService>();
        services.AddScoped<CredorService>();
        services.AddScoped<DocumentoService>();
        services.AddScoped<PlanoFinanceiroService>();
        services.AddScoped<TitularidadeService>();
        services.AddScoped<ClienteRelatorioQueryService>();
        services.AddScoped<ClienteRelatorioExportService>();
        services.AddScoped<BancoRelatorioQueryService>();
        services.AddScoped<BancoRelatorioExportService>();
        services.AddScoped<CredorRelatorioQueryService>();
        services.AddScoped<CredorRelatorioExportService>();
        services.AddScoped<ContaCaixaRelatorioQueryService>();
        services.AddScoped<ContaCaixaRelatorioExportService>();
        services.AddScoped<TitularidadeRelatorioQueryService>();
        services.AddScoped<TitularidadeRelatorioExportService>();
        services.AddScoped<PlanoFinanceiroRelatorioQueryService>();
        services.AddScoped<PlanoFinanceiroRelatorioExportService>();
        services.AddScoped<DocumentoRelatorioQueryService>();
        services.AddScoped<DocumentoRelatorioExportService>();
        // Registered within the Essenciais region although the other FluxosCaixa entries sit in
        // their own region. Regions are only an editor aid, so the placement has no effect on
        // resolution.
        services.AddScoped<FluxoCaixaMatrizExportService>();
        services.AddScoped<ContaBancoRelatorioExportService>();
        services.AddScoped<ContaBancoRelatorioQueryService>();
        #endregion

        #region Projetos
        // Projetos services, followed by the Query/Export pairs for each project report.
        services.AddScoped<AnaliseDesempenhoService>();
        services.AddScoped<AssociacaoFinanceiraService>();
        services.AddScoped<PlanejamentoService>();
        services.AddScoped<ProjetoService>();
        services.AddScoped<TarefaPlanejamentoService>();
        services.AddScoped<TarefaProjetoService>();
        services.AddScoped<UnidadeMedidaService>();
        services.AddScoped<ProjetoRelatorioQueryService>();
        services.AddScoped<ProjetoRelatorioExportService>();
        services.AddScoped<UnidadeMedidaRelatorioQueryService>();
        services.AddScoped<UnidadeMedidaRelatorioExportService>();
        services.AddScoped<TarefaProjetoRelatorioQueryService>();
        services.AddScoped<TarefaProjetoRelatorioExportService>();
        services.AddScoped<PlanejamentoRelatorioQueryService>();
        services.AddScoped<PlanejamentoRelatorioExportService>();
        services.AddScoped<AssociacaoFinanceiraRelatorioQueryService>();
        services.AddScoped<AssociacaoFinanceiraRelatorioExportService>();
        services.AddScoped<TarefaPlanejamentoRelatorioQueryService>();
        services.AddScoped<TarefaPlanejamentoRelatorioExportService>();
        // Scoped, so each scope gets its own ThemeService instance. Under Blazor Server a scope
        // lasts for one user's circuit, while under Blazor WebAssembly it lasts for the whole app,
        // where a scoped instance behaves like a singleton.
        services.AddScoped<ThemeService>();
        #endregion

        // Returns the same collection that came in so the call can sit in a fluent chain of other
        // registrations.
        return services;
    }
}
