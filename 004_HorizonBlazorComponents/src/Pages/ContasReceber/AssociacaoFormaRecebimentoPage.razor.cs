/*
 * Lists receivable installments and lets the user give each one a single receiving form, switching
 * between a query view and an edit view on the same page. OnInitializedAsync loads four lookup
 * lists for the search modal and then runs ConsultarAsync. ConsultarAsync fetches installments
 * through the query repository, filters some criteria in memory and maps each to a ParcelaViewDto
 * whose Situacao compares the stored forms with the net value. AbrirCadastroAsync loads the stored
 * forms into formaAtual and switches visaoAtual to Cadastro; SalvarAsync and RemoverAsync write
 * through the forms repository, then VoltarConsultaAsync clears that state and queries again.
 */
using System.Collections;
using System.Globalization;
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Application.Services.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Horizon.Blazor;
using Horizon.Blazor.Components;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;

namespace Horizon.Blazor.Components.Pages.ContasReceber;

/// <summary>
/// Served at /associacao-recebimento with no route parameters. A new instance always opens in the
/// Consulta view, because visaoAtual starts at the enum's first member, and with an empty
/// FiltroAssociacao.
/// </summary>
[Route("/associacao-recebimento")]
public class AssociacaoFormaRecebimentoPage : ComponentBase
{
    /// <summary>
    /// Used only by RemoverAsync, to ask for confirmation before the stored forms are removed.
    /// </summary>
    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    /// <summary>
    /// Shows every message on this page: query, open, save and remove errors, the validation
    /// warnings in SalvarAsync, and success notices.
    /// </summary>
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// Used only in OnInitializedAsync to fill listaCentrosCusto for the search modal.
    /// </summary>
    [Inject]
    private CentroCustoService CentroCustoService { get; set; } = null!;

    /// <summary>
    /// Used only in OnInitializedAsync to fill listaDocumentos for the search modal.
    /// </summary>
    [Inject]
    private DocumentoService DocumentoService { get; set; } = null!;

    /// <summary>
    /// Used only in OnInitializedAsync to fill listaTitularidades for the search modal.
    /// </summary>
    [Inject]
    private TitularidadeService TitularidadeService { get; set; } = null!;

    /// <summary>
    /// Used only in OnInitializedAsync to fill listaClientees for the search modal.
    /// </summary>
    [Inject]
    private ClienteService ClienteService { get; set; } = null!;

    /// <summary>
    /// Reads the stored forms of one installment when the edit view opens, and saves or removes
    /// them. Every call passes the installment Id taken from the row.
    /// </summary>
    [Inject]
    private IFormaPagamentoRecebimentoRepository FormaRepo { get; set; } = null!;

    /// <summary>
    /// Source of the raw installments that ConsultarAsync filters and maps into table rows.
    /// </summary>
    [Inject]
    private IConsultaTituloReceberRepository ConsultaRepository { get; set; } = null!;

    // --- ESTADO DA FILTRAGEM ---
    private FiltroAssociacao filtro = new();
    /// <summary>
    /// Rows bound to the table. ConsultarAsync replaces the whole list only after a successful
    /// query, so a failed query leaves the previous rows on screen.
    /// </summary>
    private List<ParcelaViewDto> Parcelas = new();
    /// <summary>
    /// True while ConsultarAsync is running. It drives the table's loading state and is reset in a
    /// finally block, so an exception cannot leave it stuck on.
    /// </summary>
    private bool carregando;

    // --- CADASTRO DA FORMA (navega dentro da mesma página) ---
    private List<string> chavesDisponiveis = new();
    /// <summary>
    /// pt-BR culture for every money value shown. With it, N2 turns 1234.5 into "1.234,50" and C2
    /// adds the real symbol, as in "R$ 1.234,50".
    /// </summary>
    private static readonly CultureInfo Br = new("pt-BR");

    /// <summary>
    /// The two screens that share this page. BuildRenderTree draws one of them, depending on
    /// visaoAtual.
    /// </summary>
    private enum VisaoAtiva { Consulta, Cadastro }

    /// <summary>
    /// Starts as Consulta. Only AbrirCadastroAsync sets Cadastro, and only VoltarConsultaAsync sets
    /// it back.
    /// </summary>
    private VisaoAtiva visaoAtual;
    /// <summary>
    /// Row being edited. It is set only after AbrirCadastroAsync has built formaAtual, and is
    /// cleared when the page returns to the query view.
    /// </summary>
    private ParcelaViewDto? parcelaAtual;
    /// <summary>
    /// Editable command that the edit inputs are bound to. The Cadastro branch renders only when
    /// this field and parcelaAtual are both non-null.
    /// </summary>
    private FormaPagamentoRecebimentoRateioCommand? formaAtual;
    /// <summary>
    /// Number of forms stored for the open installment when the edit view was opened. Above 1 it
    /// shows the warning that saving will replace them; above 0 it shows the remove button.
    /// </summary>
    private int formasAnteriores;
    /// <summary>
    /// True while a save or a remove is waiting on the repository. It disables both buttons so a
    /// second click cannot start a parallel call.
    /// </summary>
    private bool salvando;

    // --- LÓGICA DOS MODAIS E PESQUISAS ---
    private string tituloModalPesquisa = "";

    /// <summary>
    /// Which lookup the shared search modal is showing. It is also the argument LimparFiltro uses
    /// to pick the filter pair to clear.
    /// </summary>
    private enum TipoPesquisa { Titularidade, CentroCusto, Cliente, Documento }

    /// <summary>
    /// Builds the page on every render: a title and heading, then either the filter panel and
    /// installment table (Consulta) or the edit panel for parcelaAtual (Cadastro), and finally the
    /// search modal, which sits outside both branches. The integer passed first to each builder
    /// call is a sequence number the renderer uses to match output between renders, so each
    /// position must keep the same number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Sets the document title.
        __builder.OpenComponent<PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(2, "Associação de Forma de Pagamento");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\n\n");
        // Page heading shown above both views.
        __builder.OpenComponent<MudText>(4);
        __builder.AddComponentParameter(5, "Typo", (object)global::MudBlazor.Typo.h4);
        __builder.AddComponentParameter(6, "Class", (object)"mb-4");
        __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(8, "Contas a Receber · Associação de Forma de Recebimento");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n");
        __builder.OpenComponent<MudDivider>(10);
        __builder.AddComponentParameter(11, "Class", (object)"mb-4");
        __builder.CloseComponent();
        // Query view. If visaoAtual is Cadastro while parcelaAtual or formaAtual is null, neither
        // branch renders and only the heading and the modal remain.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            // Filter panel. Changing its fields only updates filtro; no query runs until Consultar
            // or Limpar Tudo is pressed.
            __builder.OpenComponent<MudPaper>(13);
            __builder.AddComponentParameter(14, "Class", (object)"pa-4 mb-6");
            __builder.AddComponentParameter(15, "Elevation", (object)3);
            __builder.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudText>(17);
                __builder2.AddComponentParameter(18, "Typo", (object)global::MudBlazor.Typo.h6);
                __builder2.AddComponentParameter(19, "Class", (object)"mb-4");
                __builder2.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(21, "Filtros de Pesquisa");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(22, "\n\n        ");
                __builder2.OpenComponent<MudGrid>(23);
                __builder2.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudItem>(25);
                    __builder3.AddComponentParameter(26, "xs", (object)12);
                    __builder3.AddComponentParameter(27, "md", (object)4);
                    __builder3.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Shows filtro.NomeTitularidade with no value-changed binding, so the text
                        // changes only through ReceberSelecaoModal or LimparFiltro. One callback
                        // opens the search modal for Titularidade and the other clears both its id
                        // and its name.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_0<string>(__builder4, 29, 30, filtro.NomeTitularidade, 31, "Titularidade", 32, global::MudBlazor.Variant.Outlined, 33, global::MudBlazor.Margin.Dense, 34, true, 35, global::MudBlazor.Adornment.End, 36, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 37, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AbrirPesquisa(TipoPesquisa.Titularidade)), 38, true, 39, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LimparFiltro(TipoPesquisa.Titularidade)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(40, "\n            ");
                    __builder3.OpenComponent<MudItem>(41);
                    __builder3.AddComponentParameter(42, "xs", (object)12);
                    __builder3.AddComponentParameter(43, "md", (object)4);
                    __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Same pattern for the cost center. Its id is applied in memory by
                        // ConsultarAsync, not by the repository query.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_1<string>(__builder4, 45, 46, filtro.NomeCentroCusto, 47, "Centro de Custo", 48, global::MudBlazor.Variant.Outlined, 49, global::MudBlazor.Margin.Dense, 50, true, 51, global::MudBlazor.Adornment.End, 52, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 53, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AbrirPesquisa(TipoPesquisa.CentroCusto)), 54, true, 55, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LimparFiltro(TipoPesquisa.CentroCusto)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(56, "\n            ");
                    __builder3.OpenComponent<MudItem>(57);
                    __builder3.AddComponentParameter(58, "xs", (object)12);
                    __builder3.AddComponentParameter(59, "md", (object)4);
                    __builder3.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Same pattern for the client. Its id goes straight to the repository
                        // query.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_2<string>(__builder4, 61, 62, filtro.NomeCliente, 63, "Cliente", 64, global::MudBlazor.Variant.Outlined, 65, global::MudBlazor.Margin.Dense, 66, true, 67, global::MudBlazor.Adornment.End, 68, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 69, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AbrirPesquisa(TipoPesquisa.Cliente)), 70, true, 71, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LimparFiltro(TipoPesquisa.Cliente)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(72, "\n\n            ");
                    __builder3.OpenComponent<MudItem>(73);
                    __builder3.AddComponentParameter(74, "xs", (object)12);
                    __builder3.AddComponentParameter(75, "md", (object)3);
                    __builder3.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Same pattern for the document type. Its id goes straight to the
                        // repository query.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_3<string>(__builder4, 77, 78, filtro.NomeDocumento, 79, "Documento", 80, global::MudBlazor.Variant.Outlined, 81, global::MudBlazor.Margin.Dense, 82, true, 83, global::MudBlazor.Adornment.End, 84, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 85, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AbrirPesquisa(TipoPesquisa.Documento)), 86, true, 87, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => LimparFiltro(TipoPesquisa.Documento)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(88, "\n            ");
                    __builder3.OpenComponent<MudItem>(89);
                    __builder3.AddComponentParameter(90, "xs", (object)12);
                    __builder3.AddComponentParameter(91, "md", (object)3);
                    __builder3.AddAttribute(92, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Free text bound two-way to filtro.NumeroDocumento. ConsultarAsync
                        // matches it as a case-insensitive substring of each title's document
                        // number.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_4<string>(__builder4, 93, 94, "Nº do Documento", 95, global::MudBlazor.Variant.Outlined, 96, global::MudBlazor.Margin.Dense, 97, filtro.NumeroDocumento, 98, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => filtro.NumeroDocumento = __value, filtro.NumeroDocumento)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(99, "\n            ");
                    __builder3.OpenComponent<MudItem>(100);
                    __builder3.AddComponentParameter(101, "xs", (object)12);
                    __builder3.AddComponentParameter(102, "md", (object)3);
                    __builder3.AddAttribute(103, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Free text bound two-way to filtro.NumeroTitulo, passed as is to the
                        // repository query.
                        __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_5<string>(__builder4, 104, 105, "Nº do Título", 106, global::MudBlazor.Variant.Outlined, 107, global::MudBlazor.Margin.Dense, 108, filtro.NumeroTitulo, 109, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => filtro.NumeroTitulo = __value, filtro.NumeroTitulo)));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(110, "\n            ");
                    __builder3.OpenComponent<MudItem>(111);
                    __builder3.AddComponentParameter(112, "xs", (object)12);
                    __builder3.AddComponentParameter(113, "md", (object)3);
                    __builder3.AddComponentParameter(114, "Class", (object)"d-flex align-center");
                    __builder3.AddAttribute(115, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Toggling this switch does not query again. The value is only read at the
                        // end of the next ConsultarAsync.
                        __builder4.OpenComponent<MudSwitch<bool>>(116);
                        __builder4.AddComponentParameter(117, "Color", (object)global::MudBlazor.Color.Primary);
                        __builder4.AddComponentParameter(118, "Label", (object)"Somente pendentes");
                        __builder4.AddComponentParameter(119, "Value", (object)filtro.SomentePendentes);
                        __builder4.AddComponentParameter(120, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => filtro.SomentePendentes = __value, filtro.SomentePendentes)));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(121, "\n\n        ");
                __builder2.OpenElement(122, "div");
                __builder2.AddAttribute(123, "class", "mt-4 d-flex gap-2");
                __builder2.OpenComponent<MudButton>(124);
                __builder2.AddComponentParameter(125, "Variant", (object)global::MudBlazor.Variant.Filled);
                __builder2.AddComponentParameter(126, "Color", (object)global::MudBlazor.Color.Primary);
                __builder2.AddComponentParameter(127, "StartIcon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                // Runs ConsultarAsync with whatever filtro holds at the moment of the click.
                __builder2.AddComponentParameter(128, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConsultarAsync));
                __builder2.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(130, "Consultar");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(131, "\n            ");
                __builder2.OpenComponent<MudButton>(132);
                __builder2.AddComponentParameter(133, "Variant", (object)global::MudBlazor.Variant.Outlined);
                __builder2.AddComponentParameter(134, "Color", (object)global::MudBlazor.Color.Secondary);
                // Resets every filter and queries again in one step.
                __builder2.AddComponentParameter(135, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, LimparTodosFiltros));
                __builder2.AddAttribute(136, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(137, "Limpar Tudo");
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            // Table bound to Parcelas, with carregando as its loading flag. The fragments that
            // follow are, in order, the header cells, the per-row template, the text shown when
            // there are no rows, and the pager.
            __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTable_6<ParcelaViewDto>(__builder, 138, 139, Parcelas, 140, true, 141, true, 142, true, 143, 3, 144, carregando, 145, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // The header cells must stay in the same order as the MudTd cells of the row
                // template below.
                __builder2.OpenComponent<MudTh>(146);
                __builder2.AddAttribute(147, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(148, "Título");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(149, "\n            ");
                __builder2.OpenComponent<MudTh>(150);
                __builder2.AddAttribute(151, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(152, "Parcela");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(153, "\n            ");
                __builder2.OpenComponent<MudTh>(154);
                __builder2.AddAttribute(155, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(156, "Cliente");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(157, "\n            ");
                __builder2.OpenComponent<MudTh>(158);
                __builder2.AddAttribute(159, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(160, "Vencimento");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(161, "\n            ");
                __builder2.OpenComponent<MudTh>(162);
                __builder2.AddComponentParameter(163, "Style", (object)"text-align: right");
                __builder2.AddAttribute(164, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(165, "Valor Líquido (R$)");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(166, "\n            ");
                __builder2.OpenComponent<MudTh>(167);
                __builder2.AddAttribute(168, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(169, "Forma de Pagamento");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(170, "\n            ");
                __builder2.OpenComponent<MudTh>(171);
                __builder2.AddAttribute(172, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(173, "Situação");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(174, "\n            ");
                __builder2.OpenComponent<MudTh>(175);
                __builder2.AddComponentParameter(176, "Style", (object)"text-align: right");
                __builder2.AddAttribute(177, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(178, "Ações");
                }));
                __builder2.CloseComponent();
            }
            ), 178, (context) => (__builder3) =>
            {
                __builder3.OpenComponent<MudTd>(179);
                __builder3.AddComponentParameter(180, "DataLabel", (object)"Título");
                __builder3.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(182, "strong");
                    // context is the ParcelaViewDto of the row being drawn.
                    __builder4.AddContent(183, context.TituloCodigo);
                    __builder4.CloseElement();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(184, "\n            ");
                __builder3.OpenComponent<MudTd>(185);
                __builder3.AddComponentParameter(186, "DataLabel", (object)"Parcela");
                __builder3.AddAttribute(187, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(188, context.NumeroParcela);
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(189, "\n            ");
                __builder3.OpenComponent<MudTd>(190);
                __builder3.AddComponentParameter(191, "DataLabel", (object)"Cliente");
                __builder3.AddAttribute(192, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(193, context.ClienteNome);
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(194, "\n            ");
                __builder3.OpenComponent<MudTd>(195);
                __builder3.AddComponentParameter(196, "DataLabel", (object)"Vencimento");
                __builder3.AddAttribute(197, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // An installment with no due date shows "-" instead of an empty cell.
                    __builder4.AddContent(198, context.DataVencimento?.ToString("dd/MM/yyyy") ?? "-");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(199, "\n            ");
                __builder3.OpenComponent<MudTd>(200);
                __builder3.AddComponentParameter(201, "DataLabel", (object)"Valor Líquido (R$)");
                __builder3.AddComponentParameter(202, "Style", (object)"text-align: right");
                __builder3.AddAttribute(203, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // N2 with no currency symbol, because the column header already carries "R$".
                    // For example, 102.5 shows as "102,50".
                    __builder4.AddContent(204, context.ValorLiquido.ToString("N2", Br));
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(205, "\n            ");
                __builder3.OpenComponent<MudTd>(206);
                __builder3.AddComponentParameter(207, "DataLabel", (object)"Forma de Pagamento");
                __builder3.AddAttribute(208, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // One chip per distinct form type. Formas is de-duplicated in MapearParcela,
                    // so two stored Pix forms show a single "PIX" chip, and an installment with no
                    // forms shows no chips.
                    foreach (var forma in context.Formas)
                    {
                        __builder4.OpenComponent<MudChip<string>>(209);
                        __builder4.AddComponentParameter(210, "Size", (object)global::MudBlazor.Size.Small);
                        __builder4.AddComponentParameter(211, "Variant", (object)global::MudBlazor.Variant.Outlined);
                        __builder4.AddAttribute(212, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.AddContent(213, Rotulo(forma));
                        }));
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(214, "\n            ");
                __builder3.OpenComponent<MudTd>(215);
                __builder3.AddComponentParameter(216, "DataLabel", (object)"Situação");
                __builder3.AddAttribute(217, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // Colour-codes the status that MapearParcela computed. The default branch
                    // covers Pendente.
                    switch (context.Situacao)
                    {
                        case SituacaoAssociacao.Associada:
                            {
                                __builder4.OpenComponent<MudChip<string>>(218);
                                __builder4.AddComponentParameter(219, "Size", (object)global::MudBlazor.Size.Small);
                                __builder4.AddComponentParameter(220, "Color", (object)global::MudBlazor.Color.Success);
                                __builder4.AddAttribute(221, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                                {
                                    __builder5.AddContent(222, "Associada");
                                }));
                                __builder4.CloseComponent();
                                break;
                            }
                        case SituacaoAssociacao.Divergente:
                            {
                                __builder4.OpenComponent<MudChip<string>>(223);
                                __builder4.AddComponentParameter(224, "Size", (object)global::MudBlazor.Size.Small);
                                __builder4.AddComponentParameter(225, "Color", (object)global::MudBlazor.Color.Warning);
                                __builder4.AddAttribute(226, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                                {
                                    __builder5.AddContent(227, "Divergente");
                                }));
                                __builder4.CloseComponent();
                                break;
                            }
                        default:
                            {
                                __builder4.OpenComponent<MudChip<string>>(228);
                                __builder4.AddComponentParameter(229, "Size", (object)global::MudBlazor.Size.Small);
                                __builder4.AddComponentParameter(230, "Color", (object)global::MudBlazor.Color.Default);
                                __builder4.AddAttribute(231, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                                {
                                    __builder5.AddContent(232, "Pendente");
                                }));
                                __builder4.CloseComponent();
                                break;
                            }
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(233, "\n            ");
                __builder3.OpenComponent<MudTd>(234);
                __builder3.AddComponentParameter(235, "DataLabel", (object)"Ações");
                __builder3.AddComponentParameter(236, "Style", (object)"text-align: right");
                __builder3.AddAttribute(237, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudButton>(238);
                    __builder4.AddComponentParameter(239, "Variant", (object)global::MudBlazor.Variant.Filled);
                    __builder4.AddComponentParameter(240, "Size", (object)global::MudBlazor.Size.Small);
                    __builder4.AddComponentParameter(241, "Color", (object)global::MudBlazor.Color.Warning);
                    // Paid installments cannot be opened for editing from the table.
                    __builder4.AddComponentParameter(242, "Disabled", (object)context.Quitada);
                    __builder4.AddComponentParameter(243, "StartIcon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                    // Passes this row's DTO, so the edit view shows the values it had when the
                    // table was last queried.
                    __builder4.AddComponentParameter(244, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AbrirCadastroAsync(context)));
                    __builder4.AddAttribute(245, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // "Associar" when no form type is stored and "Editar" otherwise, based on
                        // the de-duplicated Formas list.
                        __builder5.AddContent(246, context.Formas.Count == 0 ? "Associar" : "Editar");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }, 247, __builder2 =>
            {
                // Shown when Parcelas is empty, including after a query that matched nothing.
                __builder2.OpenComponent<MudText>(247);
                __builder2.AddComponentParameter(248, "Typo", (object)global::MudBlazor.Typo.body2);
                __builder2.AddComponentParameter(249, "Color", (object)global::MudBlazor.Color.Secondary);
                __builder2.AddAttribute(250, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(251, "Nenhuma parcela encontrada com estes filtros.");
                }));
                __builder2.CloseComponent();
            }
            , 252, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // The pager keeps a fixed page size because the rows-per-page selector is hidden.
                __builder2.OpenComponent<MudTablePager>(253);
                __builder2.AddComponentParameter(254, "HideRowsPerPage", (object)true);
                __builder2.CloseComponent();
            }
            ));
        }
        else if (visaoAtual == VisaoAtiva.Cadastro && parcelaAtual is not null && formaAtual is not null)
        {
            // Edit view. It draws read-only data about parcelaAtual, inputs bound to formaAtual, a
            // totals panel and the action buttons.
            __builder.OpenComponent<MudPaper>(255);
            __builder.AddComponentParameter(256, "Class", (object)"pa-6");
            __builder.AddComponentParameter(257, "Elevation", (object)3);
            __builder.AddAttribute(258, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(259, "div");
                __builder2.AddAttribute(260, "class", "d-flex justify-content-between align-items-center mb-4");
                __builder2.OpenComponent<MudText>(261);
                __builder2.AddComponentParameter(262, "Typo", (object)global::MudBlazor.Typo.h5);
                __builder2.AddAttribute(263, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(264, "Forma de Pagamento · Título ");
                    // Heading with the title code and installment number, so the user can see
                    // which row is open.
                    __builder3.AddContent(265, parcelaAtual.TituloCodigo);
                    __builder3.AddMarkupContent(266, " · Parcela ");
                    __builder3.AddContent(267, parcelaAtual.NumeroParcela);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(268, "\n            ");
                __builder2.OpenComponent<MudButton>(269);
                __builder2.AddComponentParameter(270, "Color", (object)global::MudBlazor.Color.Default);
                __builder2.AddComponentParameter(271, "Variant", (object)global::MudBlazor.Variant.Outlined);
                // Leaves without saving: VoltarConsultaAsync discards formaAtual and reloads the
                // list.
                __builder2.AddComponentParameter(272, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, VoltarConsultaAsync));
                __builder2.AddAttribute(273, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(274, "Voltar");
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                // Besides this notice, every input and the save and remove buttons are disabled
                // when Quitada is true.
                if (parcelaAtual.Quitada)
                {
                    __builder2.OpenComponent<MudAlert>(275);
                    __builder2.AddComponentParameter(276, "Severity", (object)global::MudBlazor.Severity.Info);
                    __builder2.AddComponentParameter(277, "Class", (object)"mb-4");
                    __builder2.AddAttribute(278, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(279, "\n                Parcela quitada: não é possível alterar a forma de pagamento.\n            ");
                    }));
                    __builder2.CloseComponent();
                }
                // Appears only when more than one form is stored. With 3 stored forms it reads
                // "Esta parcela possui 3 formas de pagamento" and warns that saving keeps only the
                // form being edited.
                if (formasAnteriores > 1)
                {
                    __builder2.OpenComponent<MudAlert>(280);
                    __builder2.AddComponentParameter(281, "Severity", (object)global::MudBlazor.Severity.Warning);
                    __builder2.AddComponentParameter(282, "Class", (object)"mb-4");
                    __builder2.AddAttribute(283, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(284, "\n                Esta parcela possui ");
                        __builder3.OpenElement(285, "strong");
                        // formasAnteriores is the count from the repository, not the size of the
                        // row's de-duplicated Formas.
                        __builder3.AddContent(286, formasAnteriores);
                        __builder3.AddContent(287, " formas de pagamento");
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(288, " rateadas (modelo anterior).\n                Agora a parcela tem uma única forma de pagamento: ao salvar, as anteriores serão substituídas pela forma informada abaixo.\n            ");
                    }));
                    __builder2.CloseComponent();
                }
                __builder2.OpenComponent<MudCard>(289);
                __builder2.AddComponentParameter(290, "Class", (object)"mb-4");
                __builder2.AddComponentParameter(291, "Elevation", (object)1);
                __builder2.AddAttribute(292, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudCardHeader>(293);
                    __builder3.AddAttribute(294, "CardHeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudText>(295);
                        __builder4.AddComponentParameter(296, "Typo", (object)global::MudBlazor.Typo.subtitle1);
                        __builder4.AddComponentParameter(297, "Color", (object)global::MudBlazor.Color.Primary);
                        __builder4.AddAttribute(298, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.AddMarkupContent(299, "<strong>Dados da Parcela</strong>");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(300, "\n            ");
                    __builder3.OpenComponent<MudCardContent>(301);
                    __builder3.AddAttribute(302, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudGrid>(303);
                        __builder4.AddAttribute(304, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudItem>(305);
                            __builder5.AddComponentParameter(306, "xs", (object)12);
                            __builder5.AddComponentParameter(307, "md", (object)2);
                            __builder5.AddAttribute(308, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Read-only copies of the row's data. They have no value-changed
                                // callback, so typing here never changes parcelaAtual.
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_7<string>(__builder6, 309, 310, parcelaAtual.TituloCodigo, 311, "Título", 312, global::MudBlazor.Variant.Outlined, 313, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(314, "\n                    ");
                            __builder5.OpenComponent<MudItem>(315);
                            __builder5.AddComponentParameter(316, "xs", (object)12);
                            __builder5.AddComponentParameter(317, "md", (object)3);
                            __builder5.AddAttribute(318, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_8<string>(__builder6, 319, 320, parcelaAtual.DocumentoNome, 321, "Documento", 322, global::MudBlazor.Variant.Outlined, 323, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(324, "\n                    ");
                            __builder5.OpenComponent<MudItem>(325);
                            __builder5.AddComponentParameter(326, "xs", (object)12);
                            __builder5.AddComponentParameter(327, "md", (object)3);
                            __builder5.AddAttribute(328, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_9<string>(__builder6, 329, 330, parcelaAtual.NumeroDocumento, 331, "Nº Documento", 332, global::MudBlazor.Variant.Outlined, 333, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(334, "\n                    ");
                            __builder5.OpenComponent<MudItem>(335);
                            __builder5.AddComponentParameter(336, "xs", (object)12);
                            __builder5.AddComponentParameter(337, "md", (object)4);
                            __builder5.AddAttribute(338, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_10<string>(__builder6, 339, 340, parcelaAtual.ClienteNome, 341, "Cliente", 342, global::MudBlazor.Variant.Outlined, 343, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(344, "\n                    ");
                            __builder5.OpenComponent<MudItem>(345);
                            __builder5.AddComponentParameter(346, "xs", (object)12);
                            __builder5.AddComponentParameter(347, "md", (object)4);
                            __builder5.AddAttribute(348, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_11<string>(__builder6, 349, 350, parcelaAtual.TitularidadeNome, 351, "Titularidade", 352, global::MudBlazor.Variant.Outlined, 353, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(354, "\n                    ");
                            __builder5.OpenComponent<MudItem>(355);
                            __builder5.AddComponentParameter(356, "xs", (object)12);
                            __builder5.AddComponentParameter(357, "md", (object)2);
                            __builder5.AddAttribute(358, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // NumeroParcela is an int, so it is turned into text for the
                                // string-typed field.
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_12<string>(__builder6, 359, 360, parcelaAtual.NumeroParcela.ToString(), 361, "Parcela", 362, global::MudBlazor.Variant.Outlined, 363, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(364, "\n                    ");
                            __builder5.OpenComponent<MudItem>(365);
                            __builder5.AddComponentParameter(366, "xs", (object)12);
                            __builder5.AddComponentParameter(367, "md", (object)3);
                            __builder5.AddAttribute(368, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Same "-" fallback as the table when the due date is null.
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_13<string>(__builder6, 369, 370, parcelaAtual.DataVencimento?.ToString("dd/MM/yyyy") ?? "-", 371, "Vencimento", 372, global::MudBlazor.Variant.Outlined, 373, true);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(374, "\n                    ");
                            __builder5.OpenComponent<MudItem>(375);
                            __builder5.AddComponentParameter(376, "xs", (object)12);
                            __builder5.AddComponentParameter(377, "md", (object)3);
                            __builder5.AddAttribute(378, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // C2 in pt-BR adds the currency symbol. For example, 102.5 shows
                                // as "R$ 102,50".
                                __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage.TypeInference.CreateMudTextField_14<string>(__builder6, 379, 380, parcelaAtual.ValorLiquido.ToString("C2", Br), 381, "Valor Líquido a Receber", 382, global::MudBlazor.Variant.Outlined, 383, true);
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(384, "\n\n        \n        ");
                __builder2.OpenComponent<MudCard>(385);
                __builder2.AddComponentParameter(386, "Class", (object)"mb-4");
                __builder2.AddComponentParameter(387, "Elevation", (object)1);
                __builder2.AddComponentParameter(388, "Style", (object)"border: 1px solid var(--mud-palette-info);");
                __builder2.AddAttribute(389, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudCardHeader>(390);
                    __builder3.AddComponentParameter(391, "Style", (object)"background-color: var(--mud-palette-info-hover);");
                    __builder3.AddAttribute(392, "CardHeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudText>(393);
                        __builder4.AddComponentParameter(394, "Typo", (object)global::MudBlazor.Typo.subtitle1);
                        __builder4.AddAttribute(395, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.AddMarkupContent(396, "<strong>Forma de Recebimento</strong>");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(397, "\n            ");
                    __builder3.OpenComponent<MudCardContent>(398);
                    __builder3.AddAttribute(399, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudGrid>(400);
                        __builder4.AddComponentParameter(401, "Class", (object)"align-center");
                        __builder4.AddAttribute(402, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudItem>(403);
                            __builder5.AddComponentParameter(404, "xs", (object)12);
                            __builder5.AddComponentParameter(405, "md", (object)4);
                            __builder5.AddAttribute(406, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Form type selector. On change it writes the new Tipo first and
                                // then runs AoMudarTipo, so the Pix and Boleto fields are reset in
                                // the same event, before the next render.
                                __builder6.OpenComponent<MudSelect<TipoForma>>(407);
                                __builder6.AddComponentParameter(408, "Label", (object)"Forma de Recebimento");
                                __builder6.AddComponentParameter(409, "Variant", (object)global::MudBlazor.Variant.Outlined);
                                __builder6.AddComponentParameter(410, "Disabled", (object)parcelaAtual.Quitada);
                                __builder6.AddComponentParameter(411, "Value", (object)formaAtual.Tipo);
                                __builder6.AddComponentParameter(412, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Horizon.Domain.Enuns.TipoForma>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => { formaAtual.Tipo = __value; return global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.InvokeAsynchronousDelegate(AoMudarTipo); }, formaAtual.Tipo)));
                                __builder6.AddAttribute(413, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                {
                                    // Lists every TipoForma value in declaration order, labelled
                                    // through Rotulo, so a new enum member shows up here without
                                    // changes.
                                    var enumValue = Enum.GetValues<TipoForma>();
                                    for (int i = 0; i < enumValue.Length; i++)
                                    {
                                        var tipo = enumValue[i];
                                        __builder7.OpenComponent<MudSelectItem<TipoForma>>(414);
                                        __builder7.AddComponentParameter(415, "Value", (object)tipo);
                                        __builder7.AddAttribute(416, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) =>
                                        {
                                            __builder8.AddContent(417, Rotulo(tipo));
                                        }));
                                        __builder7.CloseComponent();
                                    }
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            // Only Pix and Boleto have extra fields. For any other type the card
                            // holds only the selector and Observação.
                            if (formaAtual.Tipo == TipoForma.Pix)
                            {
                                __builder5.OpenComponent<MudItem>(418);
                                __builder5.AddComponentParameter(419, "xs", (object)12);
                                __builder5.AddComponentParameter(420, "md", (object)8);
                                __builder5.AddAttribute(421, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    // Pix key input whose suggestions come from BuscarChaves. With
                                    // CoerceValue on, a typed key that is not in the list still
                                    // becomes the value, as the helper text says; OpenOnFocus
                                    // shows the full list as soon as the field gets focus.
                                    __builder6.OpenComponent<MudAutocomplete<string>>(422);
                                    __builder6.AddComponentParameter(423, "Label", (object)"Chave PIX");
                                    __builder6.AddComponentParameter(424, "SearchFunc", (object)new Func<string, CancellationToken, Task<IEnumerable<string>>>(BuscarChaves));
                                    __builder6.AddComponentParameter(425, "CoerceValue", (object)true);
                                    __builder6.AddComponentParameter(426, "CoerceText", (object)false);
                                    __builder6.AddComponentParameter(427, "OpenOnFocus", (object)true);
                                    __builder6.AddComponentParameter(428, "Variant", (object)global::MudBlazor.Variant.Outlined);
                                    __builder6.AddComponentParameter(429, "Disabled", (object)parcelaAtual.Quitada);
                                    __builder6.AddComponentParameter(430, "HelperText", (object)"Selecione uma chave cadastrada do Cliente ou digite outra.");
                                    // Bound two-way to formaAtual.ChavePix, which SalvarAsync
                                    // requires to be non-blank when the type is Pix.
                                    __builder6.AddComponentParameter(431, "Value", (object)formaAtual.ChavePix);
                                    __builder6.AddComponentParameter(432, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formaAtual.ChavePix = __value, formaAtual.ChavePix)));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            else if (formaAtual.Tipo == TipoForma.Boleto)
                            {
                                // Boleto number and barcode. SalvarAsync accepts the form when at
                                // least one of the two is filled in.
                                __builder5.OpenComponent<MudItem>(433);
                                __builder5.AddComponentParameter(434, "xs", (object)12);
                                __builder5.AddComponentParameter(435, "md", (object)4);
                                __builder5.AddAttribute(436, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.OpenComponent<MudTextField<string>>(437);
                                    __builder6.AddComponentParameter(438, "Label", (object)"Número do Boleto");
                                    __builder6.AddComponentParameter(439, "Variant", (object)global::MudBlazor.Variant.Outlined);
                                    __builder6.AddComponentParameter(440, "Disabled", (object)parcelaAtual.Quitada);
                                    __builder6.AddComponentParameter(441, "Value", (object)formaAtual.NumeroBoleto);
                                    __builder6.AddComponentParameter(442, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formaAtual.NumeroBoleto = __value, formaAtual.NumeroBoleto)));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(443, "\n                        ");
                                __builder5.OpenComponent<MudItem>(444);
                                __builder5.AddComponentParameter(445, "xs", (object)12);
                                __builder5.AddComponentParameter(446, "md", (object)4);
                                __builder5.AddAttribute(447, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.OpenComponent<MudTextField<string>>(448);
                                    __builder6.AddComponentParameter(449, "Label", (object)"Código de Barras");
                                    __builder6.AddComponentParameter(450, "Variant", (object)global::MudBlazor.Variant.Outlined);
                                    __builder6.AddComponentParameter(451, "Disabled", (object)parcelaAtual.Quitada);
                                    __builder6.AddComponentParameter(452, "Value", (object)formaAtual.CodigoBarras);
                                    __builder6.AddComponentParameter(453, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formaAtual.CodigoBarras = __value, formaAtual.CodigoBarras)));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            // Observação is shown for every form type and is never cleared by
                            // AoMudarTipo.
                            __builder5.OpenComponent<MudItem>(455);
                            __builder5.AddComponentParameter(456, "xs", (object)12);
                            __builder5.AddAttribute(457, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudTextField<string>>(458);
                                __builder6.AddComponentParameter(459, "Label", (object)"Observação");
                                __builder6.AddComponentParameter(460, "Variant", (object)global::MudBlazor.Variant.Outlined);
                                __builder6.AddComponentParameter(461, "Lines", (object)2);
                                __builder6.AddComponentParameter(462, "Disabled", (object)parcelaAtual.Quitada);
                                __builder6.AddComponentParameter(463, "Value", (object)formaAtual.Observacao);
                                __builder6.AddComponentParameter(464, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formaAtual.Observacao = __value, formaAtual.Observacao)));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(465, "\n\n        \n        ");
                // Totals panel. The last figure is ValorLiquido, the same value SalvarAsync writes
                // into formaAtual.Valor. For example, 100,00 + 5,00 − 2,50 shows R$ 102,50.
                __builder2.OpenComponent<MudPaper>(466);
                __builder2.AddComponentParameter(467, "Class", (object)"pa-4 mb-4");
                __builder2.AddComponentParameter(468, "Elevation", (object)0);
                __builder2.AddComponentParameter(469, "Style", (object)"background-color: var(--mud-palette-background-grey);");
                __builder2.AddAttribute(470, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudGrid>(471);
                    __builder3.AddComponentParameter(472, "Justify", (object)global::MudBlazor.Justify.FlexEnd);
                    __builder3.AddComponentParameter(473, "Class", (object)"text-right");
                    __builder3.AddAttribute(474, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudItem>(475);
                        __builder4.AddComponentParameter(476, "xs", (object)12);
                        __builder4.AddComponentParameter(477, "sm", (object)3);
                        __builder4.AddAttribute(478, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(479);
                            __builder5.AddComponentParameter(480, "Typo", (object)global::MudBlazor.Typo.caption);
                            __builder5.AddComponentParameter(481, "Color", (object)global::MudBlazor.Color.Secondary);
                            __builder5.AddAttribute(482, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(483, "Valor da Parcela");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(484, "\n                    ");
                            __builder5.OpenComponent<MudText>(485);
                            __builder5.AddComponentParameter(486, "Typo", (object)global::MudBlazor.Typo.h6);
                            __builder5.AddAttribute(487, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(488, parcelaAtual.ValorParcela.ToString("C2", Br));
                            }));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(489, "\n                ");
                        __builder4.OpenComponent<MudItem>(490);
                        __builder4.AddComponentParameter(491, "xs", (object)12);
                        __builder4.AddComponentParameter(492, "sm", (object)3);
                        __builder4.AddAttribute(493, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(494);
                            __builder5.AddComponentParameter(495, "Typo", (object)global::MudBlazor.Typo.caption);
                            __builder5.AddComponentParameter(496, "Color", (object)global::MudBlazor.Color.Secondary);
                            __builder5.AddAttribute(497, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(498, "Acréscimos");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(499, "\n                    ");
                            __builder5.OpenComponent<MudText>(500);
                            __builder5.AddComponentParameter(501, "Typo", (object)global::MudBlazor.Typo.h6);
                            __builder5.AddComponentParameter(502, "Color", (object)global::MudBlazor.Color.Error);
                            __builder5.AddAttribute(503, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(504, "+ ");
                                // Additions are shown with a "+ " prefix and discounts with "- ",
                                // while the values stay positive as stored.
                                __builder6.AddContent(505, parcelaAtual.ValorAcrescimo.ToString("C2", Br));
                            }));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(506, "\n                ");
                        __builder4.OpenComponent<MudItem>(507);
                        __builder4.AddComponentParameter(508, "xs", (object)12);
                        __builder4.AddComponentParameter(509, "sm", (object)3);
                        __builder4.AddAttribute(510, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(511);
                            __builder5.AddComponentParameter(512, "Typo", (object)global::MudBlazor.Typo.caption);
                            __builder5.AddComponentParameter(513, "Color", (object)global::MudBlazor.Color.Secondary);
                            __builder5.AddAttribute(514, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(515, "Descontos");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(516, "\n                    ");
                            __builder5.OpenComponent<MudText>(517);
                            __builder5.AddComponentParameter(518, "Typo", (object)global::MudBlazor.Typo.h6);
                            __builder5.AddComponentParameter(519, "Color", (object)global::MudBlazor.Color.Success);
                            __builder5.AddAttribute(520, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddContent(521, "- ");
                                __builder6.AddContent(522, parcelaAtual.ValorDesconto.ToString("C2", Br));
                            }));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(523, "\n                ");
                        __builder4.OpenComponent<MudItem>(524);
                        __builder4.AddComponentParameter(525, "xs", (object)12);
                        __builder4.AddComponentParameter(526, "sm", (object)3);
                        __builder4.AddAttribute(527, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(528);
                            __builder5.AddComponentParameter(529, "Typo", (object)global::MudBlazor.Typo.caption);
                            __builder5.AddAttribute(530, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(531, "<strong>Valor Pago nesta Forma</strong>");
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(532, "\n                    ");
                            __builder5.OpenComponent<MudText>(533);
                            __builder5.AddComponentParameter(534, "Typo", (object)global::MudBlazor.Typo.h5);
                            __builder5.AddComponentParameter(535, "Color", (object)global::MudBlazor.Color.Error);
                            __builder5.AddAttribute(536, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenElement(537, "strong");
                                __builder6.AddContent(538, parcelaAtual.ValorLiquido.ToString("C2", Br));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(539, "\n\n        ");
                __builder2.OpenElement(540, "div");
                __builder2.AddAttribute(541, "class", "d-flex gap-2");
                // Save is blocked for paid installments and while a save or remove is still
                // running.
                __builder2.OpenComponent<MudButton>(542);
                __builder2.AddComponentParameter(543, "Color", (object)global::MudBlazor.Color.Primary);
                __builder2.AddComponentParameter(544, "Variant", (object)global::MudBlazor.Variant.Filled);
                __builder2.AddComponentParameter(545, "Size", (object)global::MudBlazor.Size.Large);
                __builder2.AddComponentParameter(546, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SalvarAsync));
                __builder2.AddComponentParameter(547, "Disabled", (object)(parcelaAtual.Quitada || salvando));
                __builder2.AddAttribute(548, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddMarkupContent(549, "\n                Salvar Forma de Recebimento\n            ");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(550, "\n            ");
                // Cancel does the same as the Voltar button at the top.
                __builder2.OpenComponent<MudButton>(551);
                __builder2.AddComponentParameter(552, "Color", (object)global::MudBlazor.Color.Default);
                __builder2.AddComponentParameter(553, "Variant", (object)global::MudBlazor.Variant.Outlined);
                __builder2.AddComponentParameter(554, "Size", (object)global::MudBlazor.Size.Large);
                __builder2.AddComponentParameter(555, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, VoltarConsultaAsync));
                __builder2.AddAttribute(556, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(557, "Cancelar");
                }));
                __builder2.CloseComponent();
                // Remove is offered only when the installment already had at least one stored form
                // when the edit view was opened.
                if (formasAnteriores > 0)
                {
                    __builder2.OpenComponent<MudButton>(558);
                    __builder2.AddComponentParameter(559, "Color", (object)global::MudBlazor.Color.Error);
                    __builder2.AddComponentParameter(560, "Variant", (object)global::MudBlazor.Variant.Outlined);
                    __builder2.AddComponentParameter(561, "Size", (object)global::MudBlazor.Size.Large);
                    __builder2.AddComponentParameter(562, "Class", (object)"ms-auto");
                    __builder2.AddComponentParameter(563, "StartIcon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                    __builder2.AddComponentParameter(564, "OnClick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, RemoverAsync));
                    __builder2.AddComponentParameter(565, "Disabled", (object)(parcelaAtual.Quitada || salvando));
                    __builder2.AddAttribute(566, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(567, "\n                    Remover Forma de Recebimento\n                ");
                    }));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        // The shared lookup modal is rendered in both views; exibirModalPesquisa decides whether
        // it is visible. Its list, title and the meaning of a selection all depend on
        // pesquisaAtual, as set by AbrirPesquisa.
        __builder.OpenComponent<ModalPesquisaGenerica>(569);
        __builder.AddComponentParameter(570, "Exibindo", (object)exibirModalPesquisa);
        __builder.AddComponentParameter(571, "TituloModal", (object)tituloModalPesquisa);
        // itensPesquisa is null until AbrirPesquisa runs for the first time.
        __builder.AddComponentParameter(572, "Itens", (object?)itensPesquisa);
        // Both delegates receive untyped items and resolve the entity type through pattern
        // matching.
        __builder.AddComponentParameter(573, "GetCodigo", (object)new Func<object, string>(GetCodigoItem));
        __builder.AddComponentParameter(574, "GetDescricao", (object)new Func<object, string>(GetDescricaoItem));
        // A selection only fills filtro; it does not hide the modal or run a query.
        __builder.AddComponentParameter(575, "OnSelecionado", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        // Closing only hides the modal. The last selection, if any, stays in filtro.
        __builder.AddComponentParameter(576, "OnFechado", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, FecharModalPesquisa));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Loads the four lookup lists one after another and then runs the first query with an empty
    /// filter. An exception in any lookup call propagates from here, and the initial query is not
    /// reached.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Passes empty strings for the leading arguments and the literal status values shown. The
        // result is loaded once and reused by every search modal opening.
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
        listaClientees = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
        // First query, with an empty filter, so the table is filled when the page first appears.
        await ConsultarAsync();
    }

    /// <summary>
    /// Builds the table rows. The repository applies client, document type, titularidade and title
    /// number; the cost center, document number and pending-only filters are then applied in
    /// memory, in that order. On an exception the previous rows stay and an error snackbar is
    /// shown.
    /// </summary>
    private async Task ConsultarAsync()
    {
        // Set before the first await so the table shows its loading state while the repository
        // call is pending.
        carregando = true;
        try
        {
            // Empty filter fields arrive as null ids and an empty title number; the two trailing
            // arguments are always null here.
            var parcelas = await ConsultaRepository.ConsultarParcelasAsync(
                filtro.ClienteId,
                filtro.DocumentoId,
                filtro.TitularidadeId,
                filtro.NumeroTitulo, null, null);

            // Filtro de centro de custo é feito em memória.
            if (filtro.CentroCustoId is not null)
            {
                // Keeps an installment when its title has at least one cost center split with the
                // selected id. For example, with splits for centers 4 and 7, filtering by 7 keeps
                // it and filtering by 5 drops it.
                parcelas = parcelas.Where(p => p.TituloReceber.RateiosCentrosCusto
                    .Any(r => r.CentroCustoId == filtro.CentroCustoId.Value)).ToList();
            }

            // A blank or whitespace-only number does not filter anything.
            if (!string.IsNullOrWhiteSpace(filtro.NumeroDocumento))
            {
                // A null document number becomes "", so it never matches a non-empty search. For
                // example, "12" matches "A-120" and "a-12", but not a title without a number.
                parcelas = parcelas
                    .Where(p => (p.TituloReceber.NumeroDocumento ?? "").Contains(filtro.NumeroDocumento, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // Maps every installment and sorts by due date ascending. In this comparison null
            // dates come before all real dates, so installments with no due date are listed first.
            var linhas = parcelas
                .Select(MapearParcela)
                .OrderBy(p => p.DataVencimento)
                .ToList();

            // Keeps Pendente and Divergente rows and drops only Associada. It has to run after
            // mapping because Situacao exists only on the DTO.
            if (filtro.SomentePendentes)
            {
                linhas = linhas
                    .Where(p => p.Situacao != SituacaoAssociacao.Associada)
                    .ToList();
            }

            // Replaced only here, after every step has succeeded.
            Parcelas = linhas;
        }
        catch (Exception ex)
        {
            // The exception message is shown to the user, and Parcelas keeps its previous
            // contents.
            Snackbar.Add("Erro ao consultar parcelas: " + ex.Message, Severity.Error);
        }
        finally
        {
            // Runs whether the query succeeded or failed, so the table never stays in its loading
            // state.
            carregando = false;
        }
    }

    /// <summary>
    /// Turns one installment entity into a table row and works out its net value, its de-duplicated
    /// form types, its Pix keys and its Situacao. It has no side effects and reads p.TituloReceber
    /// and p.TituloReceber.Cliente without null checks.
    /// </summary>
    private static ParcelaViewDto MapearParcela(ParcelaTituloReceber p)
    {
        // Net value = installment value + incremental additions − incremental discounts. For
        // example, 100.00 + 5.00 − 2.50 = 102.50.
        var valorLiquido = p.ValorParcela + p.ValorAcrescimoIncremental - p.ValorDescontoIncremental;
        // A null collection becomes an empty list, which makes the installment Pendente.
        var formas = p.FormasRecebimento?.ToList() ?? new List<FormaRecebimentoParcelaReceber>();

        // Both sides of the comparison are rounded to two places. The default decimal rounding in
        // Math.Round sends midpoints to the even digit, so 102.505 becomes 102.50.
        var somaFormas = Math.Round(formas.Sum(f => f.Valor), 2);
        // No forms gives Pendente. Exactly one form whose rounded value equals the rounded net
        // value gives Associada. Anything else gives Divergente: with a net of 102.50, a single
        // form of 100.00 is Divergente, and so are two forms of 51.25 even though their sum
        // matches.
        var situacao = formas.Count == 0 ? SituacaoAssociacao.Pendente
            : (formas.Count == 1 && somaFormas == Math.Round(valorLiquido, 2) ? SituacaoAssociacao.Associada : SituacaoAssociacao.Divergente);

        // The client's keys are sorted with the default ones first; the sort is stable, so keys
        // with the same flag keep their stored order. A null key list becomes empty.
        var chaves = (p.TituloReceber.Cliente.ChavesPix ?? new List<ChavePixCliente>())
            .OrderByDescending(c => c.Padrao).Select(c => c.Chave).ToList();

        // Flattens the title's related data into plain strings. A missing document type, document
        // number or titularidade becomes "", so the edit view never binds null text.
        return new ParcelaViewDto
        {
            Id = p.Id,
            TituloCodigo = p.TituloReceber.Codigo,
            DocumentoNome = p.TituloReceber.Documento?.Nome ?? "",
            NumeroDocumento = p.TituloReceber.NumeroDocumento ?? "",
            TitularidadeNome = p.TituloReceber.Titularidade?.Nome ?? "",
            NumeroParcela = p.NumeroParcela,
            ClienteNome = p.TituloReceber.Cliente.Nome,
            DataVencimento = p.DataVencimento,
            ValorParcela = p.ValorParcela,
            ValorAcrescimo = p.ValorAcrescimoIncremental,
            ValorDesconto = p.ValorDescontoIncremental,
            ValorLiquido = valorLiquido,
            Quitada = p.Quitada,
            ChavesPix = chaves,
            ChavePixPadrao = chaves.FirstOrDefault(),
            Formas = formas.Select(f => f.Tipo).Distinct().ToList(),
            Situacao = situacao
        };
    }

    /// <summary>
    /// Bound to Limpar Tudo. It differs from clearing fields one by one because it queries again at
    /// once.
    /// </summary>
    private async Task LimparTodosFiltros()
    {
        // A fresh instance also resets NumeroDocumento, NumeroTitulo and SomentePendentes, not
        // only the four lookup filters.
        filtro = new FiltroAssociacao();
        await ConsultarAsync();
    }

    // ---------------- Cadastro da forma ----------------

    /// <summary>
    /// Nenhuma forma: nova forma em PIX com a chave padrão pré-preenchida;
    /// pelo menos uma: carrega a primeira.
    /// </summary>
    private async Task AbrirCadastroAsync(ParcelaViewDto parcela)
    {
        // Any repository exception keeps the page in the query view, because visaoAtual is
        // switched only at the end of this block.
        try
        {
            // Reads the stored forms again instead of trusting the row's Formas, which holds only
            // distinct types. The list is materialised once so the count and the first element
            // come from the same result.
            var formas = (await FormaRepo.ObterRateiosRecebimentoPorParcelaAsync(parcela.Id)).ToList();
            // Recorded so the view can warn about several stored forms and show the remove button.
            formasAnteriores = formas.Count;
            // Which form counts as first depends on the order the repository returns; any others
            // are not loaded into the editor.
            var formaExistente = formas.FirstOrDefault();

            // With no stored form, a new Pix command is filled with the client's default key, and
            // its Id stays at the default. With a stored form, its Id and fields are copied. Valor
            // and Percentual are not copied either way because SalvarAsync sets them.
            formaAtual = formaExistente is null
                ? new FormaPagamentoRecebimentoRateioCommand
                {
                    ParcelaId = parcela.Id,
                    Tipo = TipoForma.Pix,
                    ChavePix = parcela.ChavePixPadrao
                }
                : new FormaPagamentoRecebimentoRateioCommand
                {
                    Id = formaExistente.Id,
                    ParcelaId = parcela.Id,
                    Tipo = formaExistente.Tipo,
                    ChavePix = formaExistente.ChavePix,
                    NumeroBoleto = formaExistente.NumeroBoleto,
                    CodigoBarras = formaExistente.CodigoBarras,
                    Observacao = formaExistente.Observacao
                };

            // Suggestion list for the Pix field: the client's keys plus the command's current key,
            // with blanks and repeats removed. For example, client keys [a, b] with a stored key c
            // give [a, b, c]; a stored key a gives [a, b].
            chavesDisponiveis = parcela.ChavesPix
                .Append(formaAtual.ChavePix ?? string.Empty)
                .Where(c => !string.IsNullOrWhiteSpace(c))
                .Distinct()
                .ToList();

            // Set last, together with visaoAtual, so the Cadastro branch never sees one of them
            // without the other.
            parcelaAtual = parcela;
            visaoAtual = VisaoAtiva.Cadastro;
        }
        catch (Exception ex)
        {
            // The error is shown and the table stays as it was.
            Snackbar.Add("Erro ao abrir a parcela: " + ex.Message, Severity.Error);
        }
    }

    /// <summary>
    /// Used by the Voltar and Cancelar buttons and after a successful save or remove. It clears the
    /// whole edit state and queries again so the row's Situacao reflects any change.
    /// </summary>
    private async Task VoltarConsultaAsync()
    {
        visaoAtual = VisaoAtiva.Consulta;
        parcelaAtual = null;
        formaAtual = null;
        formasAnteriores = 0;
        // Queries with the current filtro, so the user returns to the same filtered list.
        await ConsultarAsync();
    }

    /// <summary>
    /// Keeps the command consistent with its type after the selector changes. Pix keeps any key
    /// already present or takes the client's default; every other type loses the key; every
    /// non-Boleto type loses the boleto number and barcode. For example, Boleto to Pix clears both
    /// boleto fields and fills in the default key.
    /// </summary>
    private void AoMudarTipo()
    {
        // Guard for a selector event arriving while the edit view is being torn down.
        if (formaAtual is null || parcelaAtual is null)
        {
            return;
        }

        if (formaAtual.Tipo == TipoForma.Pix)
        {
            // ??= does not overwrite a key already present. If the client has no keys, ChavePix
            // stays null and SalvarAsync will ask for one.
            formaAtual.ChavePix ??= parcelaAtual.ChavePixPadrao;
        }
        else
        {
            // Clearing here means a later switch back to Pix gets the default key again, not the
            // key typed earlier.
            formaAtual.ChavePix = null;
        }

        // Boleto fields are kept only while the type is Boleto.
        if (formaAtual.Tipo != TipoForma.Boleto)
        {
            formaAtual.NumeroBoleto = null;
            formaAtual.CodigoBarras = null;
        }
    }

    /// <summary>
    /// Suggestion source for the Pix autocomplete. It filters the in-memory chavesDisponiveis
    /// synchronously and never reads the cancellation token.
    /// </summary>
    private Task<IEnumerable<string>> BuscarChaves(string? texto, CancellationToken ct)
    {
        // A blank search returns every key; otherwise it matches a case-insensitive substring. For
        // example, "ABC" matches "xabcx".
        IEnumerable<string> chaves = chavesDisponiveis.Where(c =>
            string.IsNullOrWhiteSpace(texto) || c.Contains(texto, StringComparison.OrdinalIgnoreCase));
        // Task.FromResult wraps the lazy Where, so the filter runs when the autocomplete
        // enumerates the result.
        return Task.FromResult(chaves);
    }

    /// <summary>
    /// Checks the fields the chosen type needs, then sends the single form covering the whole net
    /// value. On success it returns to the query view; on a failed result it stays in the form with
    /// the message.
    /// </summary>
    private async Task SalvarAsync()
    {
        // Guard for a click that arrives after the edit state has been cleared.
        if (parcelaAtual is null || formaAtual is null)
        {
            return;
        }

        // A Pix form without a key is rejected before any repository call.
        if (formaAtual.Tipo == TipoForma.Pix && string.IsNullOrWhiteSpace(formaAtual.ChavePix))
        {
            Snackbar.Add("Informe a chave PIX.", Severity.Warning);
            return;
        }

        // A boleto needs a number or a barcode, but not both.
        if (formaAtual.Tipo == TipoForma.Boleto &&
            string.IsNullOrWhiteSpace(formaAtual.NumeroBoleto) &&
            string.IsNullOrWhiteSpace(formaAtual.CodigoBarras))
        {
            Snackbar.Add("Informe o número ou o código de barras do boleto.", Severity.Warning);
            return;
        }

        // Set only after validation passes, so a rejected form never disables the buttons.
        salvando = true;
        try
        {
            // Ties the command to the open installment even when it was copied from a stored form.
            formaAtual.ParcelaId = parcelaAtual.Id;
            // The single form always takes the full net value, rounded as in MapearParcela. For
            // example, a net of 102.505 is sent as 102.50 with Percentual 100.
            formaAtual.Valor = Math.Round(parcelaAtual.ValorLiquido, 2);
            formaAtual.Percentual = 100m;
            // Sends a one-element array together with the installment Id.
            var resultado = await FormaRepo.SalvarRateioRecebimentoAsync(parcelaAtual.Id, new[] { formaAtual });

            // A failed result keeps the user in the form, showing the repository's message or the
            // fixed fallback text.
            if (!resultado.Sucesso)
            {
                Snackbar.Add(resultado.Erro ?? "Não foi possível salvar a forma de Recebimento.", Severity.Warning);
                return;
            }

            Snackbar.Add("Forma de recebimento salva com sucesso!", Severity.Success);
            // Returning also reloads the list, so the row shows its new status.
            await VoltarConsultaAsync();
        }
        catch (Exception ex)
        {
            // The exception message is shown and the edit view stays open.
            Snackbar.Add("Erro ao salvar: " + ex.Message, Severity.Error);
        }
        finally
        {
            // Runs on every path out of the try block, including the early return after a failed
            // result.
            salvando = false;
        }
    }

    /// <summary>
    /// Volta para zero formas (Pendente).
    /// </summary>
    private async Task RemoverAsync()
    {
        // Guard for a click that arrives after the edit state has been cleared.
        if (parcelaAtual is null)
        {
            return;
        }

        // Asks before deleting. Closing the box gives null, which the next check treats as a
        // refusal, the same as Cancelar.
        bool? confirmar = await DialogService.ShowMessageBoxAsync(
            "Confirmar Remoção",
            "Remover a forma de recebimento desta parcela? Ela voltará para a situação Pendente.",
            yesText: "Sim, Remover",
            cancelText: "Cancelar");

        // Only an explicit yes goes on to remove.
        if (confirmar != true)
        {
            return;
        }

        // Set only after confirmation, so the buttons are not disabled while the box is open.
        salvando = true;
        try
        {
            // Removes by installment Id, so every stored form of the installment is targeted, not
            // just the one loaded into formaAtual.
            var resultado = await FormaRepo.RemoverRateioRecebimentoAsync(parcelaAtual.Id);

            // A failed result keeps the edit view open and shows the repository's message or the
            // fallback text.
            if (!resultado.Sucesso)
            {
                Snackbar.Add(resultado.Erro ?? "Não foi possível remover a forma de recebimento.", Severity.Warning);
                return;
            }

            Snackbar.Add("Forma de recebimento removida.", Severity.Success);
            // Going back reloads the list, so the row shows its new status.
            await VoltarConsultaAsync();
        }
        catch (Exception ex)
        {
            // The exception message is shown and the edit view stays open.
            Snackbar.Add("Erro ao remover: " + ex.Message, Severity.Error);
        }
        finally
        {
            // Runs after success, failure and exceptions alike.
            salvando = false;
        }
    }

    /// <summary>
    /// Display label for a form type, used by the table chips and the selector. Pix shows "PIX";
    /// every other member shows its enum name.
    /// </summary>
    private static string Rotulo(TipoForma tipo) => tipo switch
    {
        TipoForma.Pix => "PIX",
        _ => tipo.ToString()
    };

    // ---------------- Modal de pesquisa (filtros) ----------------

    private List<Titularidade> listaTitularidades = new();
    /// <summary>
    /// Filled once in OnInitializedAsync and handed to the modal as is; nothing else in this page
    /// reloads it.
    /// </summary>
    private List<CentroCusto> listaCentrosCusto = new();
    /// <summary>
    /// Filled once in OnInitializedAsync; used when the client search is opened.
    /// </summary>
    private List<Cliente> listaClientees = new();
    /// <summary>
    /// Filled once in OnInitializedAsync; used when the document type search is opened.
    /// </summary>
    private List<Documento> listaDocumentos = new();

    /// <summary>
    /// Remembers which lookup the modal is showing, so ReceberSelecaoModal knows which filter pair
    /// to fill.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Non-generic because the four lists have different element types; it always points at one of
    /// them, never a copy.
    /// </summary>
    private IEnumerable? itensPesquisa;
    /// <summary>
    /// Shown by AbrirPesquisa and hidden only by FecharModalPesquisa.
    /// </summary>
    private bool exibirModalPesquisa;

    /// <summary>
    /// Points the modal at the list for the chosen lookup, sets its title and shows it.
    /// pesquisaAtual is set first, so a later selection is read against the right entity type.
    /// </summary>
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        // Stored before the switch so it matches the list that is about to be shown.
        pesquisaAtual = tipo;

        switch (tipo)
        {
            case TipoPesquisa.Cliente:
                itensPesquisa = listaClientees;
                tituloModalPesquisa = "Clientees";
                break;
            case TipoPesquisa.Titularidade:
                itensPesquisa = listaTitularidades;
                tituloModalPesquisa = "Titularidades";
                break;
            case TipoPesquisa.CentroCusto:
                itensPesquisa = listaCentrosCusto;
                tituloModalPesquisa = "Centros de Custo";
                break;
            case TipoPesquisa.Documento:
                itensPesquisa = listaDocumentos;
                tituloModalPesquisa = "Documentos";
                break;
        }

        // Shown for every TipoPesquisa, since each value has its own case above.
        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal; the item list and pesquisaAtual stay as they were until the next
    /// AbrirPesquisa.
    /// </summary>
    private void FecharModalPesquisa()
    {
        exibirModalPesquisa = false;
    }

    /// <summary>
    /// Clears one filter's id and display name together, so the text field never shows a name whose
    /// id has already been removed. It does not query again.
    /// </summary>
    private void LimparFiltro(TipoPesquisa tipo)
    {
        // Id and name are always reset as a pair.
        switch (tipo)
        {
            case TipoPesquisa.Cliente:
                filtro.ClienteId = null;
                filtro.NomeCliente = "";
                break;
            case TipoPesquisa.Titularidade:
                filtro.TitularidadeId = null;
                filtro.NomeTitularidade = "";
                break;
            case TipoPesquisa.CentroCusto:
                filtro.CentroCustoId = null;
                filtro.NomeCentroCusto = "";
                break;
            case TipoPesquisa.Documento:
                filtro.DocumentoId = null;
                filtro.NomeDocumento = "";
                break;
        }
    }

    /// <summary>
    /// Writes the chosen item's Id and Nome into the filter pair that matches pesquisaAtual. An
    /// item whose type does not match the current lookup falls through every case and changes
    /// nothing.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        // A null selection is ignored.
        if (selecionado is null)
        {
            return;
        }

        // The when clauses check the runtime type as well as the lookup. For example, a Cliente
        // arriving while pesquisaAtual is Documento is ignored.
        switch (pesquisaAtual)
        {
            // Id feeds the query; Nome feeds the read-only filter field.
            case TipoPesquisa.Cliente when selecionado is Cliente cliente:
                filtro.ClienteId = cliente.Id;
                filtro.NomeCliente = cliente.Nome;
                break;

            case TipoPesquisa.Titularidade when selecionado is Titularidade titularidade:
                filtro.TitularidadeId = titularidade.Id;
                filtro.NomeTitularidade = titularidade.Nome;
                break;

            case TipoPesquisa.CentroCusto when selecionado is CentroCusto centroCusto:
                filtro.CentroCustoId = centroCusto.Id;
                filtro.NomeCentroCusto = centroCusto.Nome;
                break;

            case TipoPesquisa.Documento when selecionado is Documento documento:
                filtro.DocumentoId = documento.Id;
                filtro.NomeDocumento = documento.Nome;
                break;
        }
    }

    /// <summary>
    /// Code column for the modal. Any type other than the four lookups gets "".
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Cliente cliente => cliente.Codigo,
        Titularidade titularidade => titularidade.Codigo,
        CentroCusto centroCusto => centroCusto.Codigo,
        Documento documento => documento.Codigo,
        _ => ""
    };

    /// <summary>
    /// Description column for the modal. Any type other than the four lookups gets "".
    /// </summary>
    private string GetDescricaoItem(object obj) => obj switch
    {
        Cliente cliente => cliente.Nome,
        Titularidade titularidade => titularidade.Nome,
        CentroCusto centroCusto => centroCusto.Nome,
        Documento documento => documento.Nome,
        _ => ""
    };

    // ---------------- Tipos internos ----------------

    public enum SituacaoAssociacao
    {
        /// <summary>
        /// No stored forms. This is the enum's default value, and the table's default branch also
        /// draws it as Pendente.
        /// </summary>
        Pendente,
        /// <summary>
        /// Exactly one stored form whose rounded value equals the rounded net value.
        /// </summary>
        Associada,
        /// <summary>
        /// Forms exist but fail the Associada rule: more than one form, or one form with a
        /// different value.
        /// </summary>
        Divergente
    }

    /// <summary>
    /// One table row, holding plain copies of an installment's data as computed by MapearParcela.
    /// The edit view keeps using the same instance until it is closed.
    /// </summary>
    public class ParcelaViewDto
    {
        /// <summary>
        /// Installment Id, passed to every forms repository call.
        /// </summary>
        public int Id { get; set; }
        public string TituloCodigo { get; set; } = "";
        public string DocumentoNome { get; set; } = "";
        public string NumeroDocumento { get; set; } = "";
        public string TitularidadeNome { get; set; } = "";
        public int NumeroParcela { get; set; }
        public string ClienteNome { get; set; } = "";
        /// <summary>
        /// Null when the installment has no due date; the page then shows "-".
        /// </summary>
        public DateTime? DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        /// <summary>
        /// ValorParcela + ValorAcrescimo − ValorDesconto, not rounded; only comparisons and the
        /// saved Valor round it.
        /// </summary>
        public decimal ValorLiquido { get; set; }
        /// <summary>
        /// When true, the edit button and every edit input are disabled.
        /// </summary>
        public bool Quitada { get; set; }
        /// <summary>
        /// The client's Pix keys, with default keys first.
        /// </summary>
        public List<string> ChavesPix { get; set; } = new();
        /// <summary>
        /// First entry of ChavesPix, or null when the client has no keys. It is used to pre-fill
        /// new Pix forms.
        /// </summary>
        public string? ChavePixPadrao { get; set; }
        /// <summary>
        /// Distinct form types, so its count can be lower than the number of stored forms.
        /// </summary>
        public List<TipoForma> Formas { get; set; } = new();
        /// <summary>
        /// Read by the table chip and by the pending-only filter.
        /// </summary>
        public SituacaoAssociacao Situacao { get; set; }
    }

    /// <summary>
    /// Current filter values. Each lookup pairs a nullable id, which drives the query, with a name
    /// used only for display; LimparFiltro and ReceberSelecaoModal always set both together.
    /// </summary>
    public class FiltroAssociacao
    {
        /// <summary>
        /// Null means no titularidade filter; sent straight to the repository.
        /// </summary>
        public int? TitularidadeId { get; set; }
        public string NomeTitularidade { get; set; } = string.Empty;
        /// <summary>
        /// Null means no cost center filter; applied in memory in ConsultarAsync.
        /// </summary>
        public int? CentroCustoId { get; set; }
        public string NomeCentroCusto { get; set; } = string.Empty;
        public int? ClienteId { get; set; }
        public string NomeCliente { get; set; } = string.Empty;
        public int? DocumentoId { get; set; }
        public string NomeDocumento { get; set; } = string.Empty;
        /// <summary>
        /// Matched in memory as a case-insensitive substring; blank means no filter.
        /// </summary>
        public string NumeroDocumento { get; set; } = string.Empty;
        /// <summary>
        /// Sent as is to the repository query.
        /// </summary>
        public string NumeroTitulo { get; set; } = string.Empty;
        /// <summary>
        /// When true, rows whose Situacao is Associada are dropped after mapping.
        /// </summary>
        public bool SomentePendentes { get; set; }
    }
}
