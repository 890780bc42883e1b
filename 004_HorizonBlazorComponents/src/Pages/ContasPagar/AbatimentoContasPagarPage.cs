/*
 * Renders a page, built directly in BuildRenderTree, where advance credits (CredorAdiantado) are
 * listed and one of them is consumed to generate a payable title. The field visaoAtual switches
 * between two views. In the query view, PesquisarAsync fills creditos. A row's button calls
 * PrepararUsoCredito, which selects a credit and prefills formAbatimento. ProcessarAbatimentoAsync
 * then validates that form, sends a ConsumirCreditoAdiantadoCommand, returns through
 * VoltarConsulta and reloads the list. One ModalPesquisaGenerica serves both views: AbrirPesquisa
 * feeds it from the creditor and document caches loaded in OnInitializedAsync, and
 * ReceberSelecaoModal routes the chosen item by the active view and search type.
 */
using System.Globalization;
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasPagar;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Entities.ContasPagar;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasPagar
{
    [Route("/abatimentocontaspagar")]
    public class AbatimentoContasPagarPage : ComponentBase
    {
        /// <summary>
        /// Services resolved by dependency injection. The three data services are used only from
        /// OnInitializedAsync, PesquisarAsync and ProcessarAbatimentoAsync; Snackbar shows the
        /// validation, success and error messages from ProcessarAbatimentoAsync.
        /// </summary>
        [Inject] private CredorAdiantadoService CredorAdiantadoService { get; set; } = default!;
        [Inject] private CredorService CredorService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        #region Enums e Classes Locais
        /// <summary>
        /// Consulta shows the filters and the credit table, while Cadastro shows the title form for
        /// creditoSelecionado. TipoPesquisa records which list the shared modal was opened for, so
        /// ReceberSelecaoModal knows how to read the selection.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro }
        private enum TipoPesquisa { Credor, Documento }

        /// <summary>
        /// Filter state for the query view. CredorId goes to the service query, and the two dates
        /// are applied in memory by PesquisarAsync. NomeCredor is only what the read-only field
        /// displays, and LimparFiltro resets it together with CredorId.
        /// </summary>
        public class FiltroAbatimentoLocal
        {
            public int? CredorId { get; set; }
            public string NomeCredor { get; set; } = string.Empty;
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
        }

        /// <summary>
        /// Model of the EditForm in the Cadastro view. CredorDestinoId and DocumentoId stay 0 until
        /// a modal selection fills them, and ProcessarAbatimentoAsync treats 0 as "not chosen". The
        /// *Nome properties are only shown in the read-only search fields.
        /// </summary>
        public class FormAbatimento
        {
            public int CredorDestinoId { get; set; }
            public string CredorDestinoNome { get; set; } = string.Empty;
            public int DocumentoId { get; set; }
            public string DocumentoNome { get; set; } = string.Empty;
            public string NumeroDocumento { get; set; } = string.Empty;
            public DateTime? DataEmissao { get; set; } = DateTime.Today;
            public DateTime? DataVencimento { get; set; } = DateTime.Today;
            public decimal ValorAbater { get; set; }
            public string Observacoes { get; set; } = string.Empty;
        }
        #endregion

        #region Estados da Tela
        /// <summary>
        /// The page starts in Consulta. Only PrepararUsoCredito moves it to Cadastro, and only
        /// VoltarConsulta moves it back.
        /// </summary>
        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

        private FiltroAbatimentoLocal filtro = new();
        /// <summary>
        /// Null means no query has finished yet and an empty list means the last query found
        /// nothing; RenderizarConsulta shows a different message for each of these two cases.
        /// </summary>
        private List<CredorAdiantado>? creditos;

        /// <summary>
        /// Set together with the switch to Cadastro and cleared together with the switch back, so
        /// the Cadastro view can dereference it; RenderizarValorAbater relies on this with the
        /// null-forgiving operator.
        /// </summary>
        private CredorAdiantado? creditoSelecionado;
        private FormAbatimento formAbatimento = new();

        /// <summary>
        /// State of the single search modal. It holds the open flag, the title, the item list
        /// shown, and the search type that ReceberSelecaoModal reads when an item is picked. The
        /// caches are assigned in OnInitializedAsync and stay null until then.
        /// </summary>
        private bool exibirModalPesquisa = false;
        private TipoPesquisa pesquisaAtual;
        private string tituloModalPesquisa = "";
        private IEnumerable<object>? itensPesquisa;
        private List<Credor> cacheCredores = default!;
        private List<Documento> cacheDocumentos = default!;
        #endregion

        #region Renderização
        /// <summary>
        /// SVG path markup passed as AdornmentIcon when a search field should open the modal rather
        /// than clear the filter.
        /// </summary>
        private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// Fixed sequence numbers let Blazor's diff match frames across renders. Each view branch
        /// is wrapped in its own region so its helpers can restart numbering at zero. The modal is
        /// rendered outside the branch, so it exists in both views and keeps the same frame
        /// positions whichever view is active.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AdicionarTitulo(builder, 0, Typo.h4, null, "mb-4", "Gestão de Abatimentos (Créditos de Adiantamento)");

            builder.OpenComponent<MudDivider>(1);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.CloseComponent();

            if (visaoAtual == VisaoAtiva.Consulta)
            {
                builder.OpenRegion(3);
                RenderizarConsulta(builder);
                builder.CloseRegion();
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                builder.OpenRegion(4);
                RenderizarCadastro(builder);
                builder.CloseRegion();
            }

            builder.OpenComponent<ModalPesquisaGenerica>(5);
            builder.AddComponentParameter(6, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(7, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(8, "Itens", itensPesquisa);
            // The modal receives delegates to read a code and a description from each item,
            // because itensPesquisa is typed as object and holds either Credor or Documento
            // instances.
            builder.AddComponentParameter(9, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(10, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            // Callbacks created with this as receiver re-render the page after the handler runs.
            // That is how a selection or a close shows up in the fields without an explicit
            // StateHasChanged call.
            builder.AddComponentParameter(11, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            builder.AddComponentParameter(12, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds two papers: the filters with the Consultar button, and the results area. The
        /// results area chooses between a prompt, an empty message and the table from the state of
        /// creditos.
        /// </summary>
        private void RenderizarConsulta(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(filtros =>
            {
                AdicionarTitulo(filtros, 0, Typo.h6, Color.Primary, "mb-4", "<strong>Filtros de Pesquisa (Créditos Disponíveis)</strong>");

                filtros.OpenComponent<MudGrid>(1);
                filtros.AddComponentParameter(2, "ChildContent", (RenderFragment)(grade =>
                {
                    // In a 12-column grid the credor field takes 6 columns on medium screens and
                    // each date takes 3, which fills one row. The last argument true marks the
                    // field as the query filter, which enables the clear behaviour.
                    AdicionarItem(grade, 0, 6, campo => AdicionarCampoPesquisa(campo, filtro.NomeCredor, "Credor", TipoPesquisa.Credor, true));
                    // The setter lambdas write straight into filtro. Changing a date does not
                    // requery; the filter takes effect only on the next click of Consultar
                    // Créditos.
                    AdicionarItem(grade, 1, 3, campo => AdicionarData(campo, "Período (Início)", true, filtro.DataInicio, valor => filtro.DataInicio = valor));
                    AdicionarItem(grade, 2, 3, campo => AdicionarData(campo, "Período (Fim)", true, filtro.DataFim, valor => filtro.DataFim = valor));
                }));
                filtros.CloseComponent();

                filtros.OpenElement(3, "div");
                filtros.AddAttribute(4, "class", "mt-4");
                filtros.OpenComponent<MudButton>(5);
                filtros.AddComponentParameter(6, "Color", Color.Primary);
                filtros.AddComponentParameter(7, "Variant", Variant.Filled);
                filtros.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
                filtros.AddComponentParameter(9, "ChildContent", Marcacao("Consultar Créditos"));
                filtros.CloseComponent();
                filtros.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(4);
            builder.AddComponentParameter(5, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(6, "Elevation", 3);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(resultado =>
            {
                AdicionarTitulo(resultado, 0, Typo.h6, Color.Dark, "mb-4", "<strong>Saldos de Adiantamento Encontrados</strong>");

                // Distinguishes "not queried" (null) from "queried with no results" (empty list);
                // after OnInitializedAsync runs PesquisarAsync, the null branch appears only while
                // that first load is pending.
                if (creditos == null)
                {
                    resultado.OpenComponent<MudText>(1);
                    resultado.AddComponentParameter(2, "ChildContent", Marcacao("<em>Realize uma consulta para carregar os dados...</em>"));
                    resultado.CloseComponent();
                }
                else if (!creditos.Any())
                {
                    resultado.OpenComponent<MudText>(3);
                    resultado.AddComponentParameter(4, "Color", Color.Error);
                    resultado.AddComponentParameter(5, "ChildContent", Marcacao("Nenhum crédito em aberto encontrado."));
                    resultado.CloseComponent();
                }
                else
                {
                    resultado.OpenRegion(6);
                    AdicionarTabelaCreditos(resultado, creditos);
                    resultado.CloseRegion();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// MudTable renders RowTemplate once per item. Each row closure captures its own credito,
        /// so the action button of a row always selects that row's credit.
        /// </summary>
        private void AdicionarTabelaCreditos(RenderTreeBuilder builder, List<CredorAdiantado> itens)
        {
            builder.OpenComponent<MudTable<CredorAdiantado>>(0);
            builder.AddComponentParameter(1, "Items", itens);
            builder.AddComponentParameter(2, "Hover", true);
            builder.AddComponentParameter(3, "Striped", true);
            builder.AddComponentParameter(4, "Elevation", 0);
            builder.AddComponentParameter(5, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                AdicionarCabecalho(cabecalho, 0, "Data Registo", null);
                AdicionarCabecalho(cabecalho, 1, "Credor", null);
                AdicionarCabecalho(cabecalho, 2, "Titularidade", null);
                AdicionarCabecalho(cabecalho, 3, "Observação de Origem", null);
                AdicionarCabecalho(cabecalho, 4, "Saldo de Crédito (R$)", null);
                AdicionarCabecalho(cabecalho, 5, "Ações", "width:150px;");
            }));
            builder.AddComponentParameter(6, "RowTemplate", (RenderFragment<CredorAdiantado>)(credito => linha =>
            {
                // Formats the registration date as day/month/year with slashes, whatever the
                // current culture is.
                AdicionarCelula(linha, 0, "Data Registo", Texto(credito.DataRegistro.ToString("dd/MM/yyyy")));
                // Null-conditional access renders an empty cell when the related Credor or
                // Titularidade is not loaded, instead of throwing.
                AdicionarCelula(linha, 1, "Credor", Texto(credito.Credor?.Nome));
                AdicionarCelula(linha, 2, "Titularidade", Texto(credito.Titularidade?.Nome));
                AdicionarCelula(linha, 3, "Observação de Origem", observacao =>
                {
                    observacao.OpenComponent<MudText>(0);
                    observacao.AddComponentParameter(1, "Typo", Typo.body2);
                    observacao.AddComponentParameter(2, "Class", "text-muted");
                    observacao.AddComponentParameter(3, "ChildContent", Texto(credito.Observacao));
                    observacao.CloseComponent();
                });
                AdicionarCelula(linha, 4, "Saldo de Crédito (R$)", saldo =>
                {
                    saldo.OpenComponent<MudText>(0);
                    saldo.AddComponentParameter(1, "Color", Color.Success);
                    saldo.AddComponentParameter(2, "ChildContent", (RenderFragment)(valor =>
                    {
                        valor.OpenElement(0, "strong");
                        // Currency format with two decimals in pt-BR culture, for example 1234.5
                        // becomes "R$ 1.234,50", independent of the server or browser culture.
                        valor.AddContent(1, credito.ValorCredito.ToString("C2", new CultureInfo("pt-BR")));
                        valor.CloseElement();
                    }));
                    saldo.CloseComponent();
                });
                AdicionarCelula(linha, 5, "Ações", acoes =>
                {
                    acoes.OpenComponent<MudButton>(0);
                    acoes.AddComponentParameter(1, "Color", Color.Success);
                    acoes.AddComponentParameter(2, "Size", Size.Small);
                    acoes.AddComponentParameter(3, "Variant", Variant.Filled);
                    // Clicking only selects the credit and switches view. Nothing is sent to the
                    // service until the form is submitted.
                    acoes.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararUsoCredito(credito)));
                    acoes.AddComponentParameter(5, "ChildContent", Marcacao("Utilizar Crédito"));
                    acoes.CloseComponent();
                });
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows the origin creditor and available balance of creditoSelecionado in an info alert
        /// above the EditForm. A valid submit of that form calls ProcessarAbatimentoAsync.
        /// </summary>
        private void RenderizarCadastro(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(painel =>
            {
                AdicionarTitulo(painel, 0, Typo.h5, null, "mb-4", "Lançar Título (Consumo de Adiantamento)");

                painel.OpenComponent<MudAlert>(1);
                painel.AddComponentParameter(2, "Severity", Severity.Info);
                painel.AddComponentParameter(3, "Class", "mb-4");
                painel.AddComponentParameter(4, "ChildContent", (RenderFragment)(alerta =>
                {
                    alerta.OpenComponent<MudText>(0);
                    alerta.AddComponentParameter(1, "ChildContent", (RenderFragment)(origem =>
                    {
                        origem.AddMarkupContent(0, "<strong>Credor Origem (Adiantamento):</strong> ");
                        origem.AddContent(1, creditoSelecionado?.Credor?.Nome);
                    }));
                    alerta.CloseComponent();

                    alerta.OpenComponent<MudText>(2);
                    // The method group is cast to RenderFragment, so the balance is rebuilt from
                    // creditoSelecionado on every render of the alert.
                    alerta.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderizarSaldoDisponivel);
                    alerta.CloseComponent();
                }));
                painel.CloseComponent();

                painel.OpenComponent<EditForm>(5);
                painel.AddComponentParameter(6, "Model", formAbatimento);
                painel.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ProcessarAbatimentoAsync));
                // The form content ignores the EditContext it receives and always renders
                // RenderizarFormulario, which reads formAbatimento directly.
                painel.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(contexto => RenderizarFormulario));
                painel.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderizarSaldoDisponivel(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<strong>Saldo Disponível para Abatimento:</strong> ");
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "style", "font-weight: bold; font-size: 1.1em; color: var(--mud-palette-success);");
            // With the null-conditional operator the whole expression is null when no credit is
            // selected, and AddContent then renders nothing instead of a zero amount.
            builder.AddContent(3, creditoSelecionado?.ValorCredito.ToString("C2", new CultureInfo("pt-BR")));
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the title fields in a 12-column grid, then the submit and cancel buttons. The
        /// submit button (ButtonType.Submit) triggers the EditForm's OnValidSubmit, while Cancelar
        /// calls VoltarConsulta, which discards formAbatimento and the selected credit.
        /// </summary>
        private void RenderizarFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(1);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Elevation", 1);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(cartao =>
            {
                cartao.OpenComponent<MudCardHeader>(0);
                cartao.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(cabecalho =>
                    AdicionarTitulo(cabecalho, 0, Typo.subtitle1, Color.Primary, null, "<strong>Dados do Título a Pagar (Fomento)</strong>")));
                cartao.CloseComponent();

                cartao.OpenComponent<MudCardContent>(2);
                cartao.AddComponentParameter(3, "ChildContent", (RenderFragment)(conteudo =>
                {
                    conteudo.OpenComponent<MudGrid>(0);
                    conteudo.AddComponentParameter(1, "ChildContent", (RenderFragment)(grade =>
                    {
                        // The false argument makes these search fields always open the modal.
                        // Their selections land in formAbatimento because ReceberSelecaoModal
                        // routes by visaoAtual, which is Cadastro here.
                        AdicionarItem(grade, 0, 5, campo => AdicionarCampoPesquisa(campo, formAbatimento.CredorDestinoNome, "Credor (Destino do Abatimento)", TipoPesquisa.Credor, false));
                        AdicionarItem(grade, 1, 4, campo => AdicionarCampoPesquisa(campo, formAbatimento.DocumentoNome, "Documento (Tipo)", TipoPesquisa.Documento, false));
                        // A blank number is allowed here. ProcessarAbatimentoAsync replaces it
                        // with "S/N" when building the command.
                        AdicionarItem(grade, 2, 3, campo => AdicionarCampoTexto(campo, "Nº Doc", "Ex: 1234", formAbatimento.NumeroDocumento, valor => formAbatimento.NumeroDocumento = valor));
                        AdicionarItem(grade, 3, 3, campo => AdicionarData(campo, "Data de Emissão", false, formAbatimento.DataEmissao, valor => formAbatimento.DataEmissao = valor));
                        AdicionarItem(grade, 4, 3, campo => AdicionarData(campo, "Vencimento", false, formAbatimento.DataVencimento, valor => formAbatimento.DataVencimento = valor));
                        AdicionarItem(grade, 5, 6, campo => AdicionarCampoTexto(campo, "Observações do Título", "Descreva a finalidade...", formAbatimento.Observacoes, valor => formAbatimento.Observacoes = valor));
                        AdicionarItem(grade, 6, 4, RenderizarValorAbater);
                    }));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex gap-2");

            builder.OpenComponent<MudButton>(7);
            builder.AddComponentParameter(8, "ButtonType", ButtonType.Submit);
            builder.AddComponentParameter(9, "Color", Color.Success);
            builder.AddComponentParameter(10, "Variant", Variant.Filled);
            builder.AddComponentParameter(11, "Size", Size.Large);
            builder.AddComponentParameter(12, "ChildContent", Marcacao("Gerar Título e Abater"));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(13);
            builder.AddComponentParameter(14, "Color", Color.Default);
            builder.AddComponentParameter(15, "Variant", Variant.Outlined);
            builder.AddComponentParameter(16, "Size", Size.Large);
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarConsulta));
            builder.AddComponentParameter(18, "ChildContent", Texto("Cancelar"));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The numeric field is limited from 0.01 up to the selected credit's balance. For a
        /// balance of 500.00 the input is bounded to 0.01–500.00, and ProcessarAbatimentoAsync
        /// checks the same range again before sending.
        /// </summary>
        private void RenderizarValorAbater(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudNumericField<decimal>>(0);
            builder.AddComponentParameter(1, "Label", "Valor a Abater (R$)");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Min", 0.01m);
            // The null-forgiving operator holds because this field is rendered only in the
            // Cadastro view, which is entered only after PrepararUsoCredito sets
            // creditoSelecionado.
            builder.AddComponentParameter(4, "Max", creditoSelecionado!.ValorCredito);
            builder.AddComponentParameter(5, "Style", "font-weight: bold; color: var(--mud-palette-error);");
            builder.AddComponentParameter(6, "Value", formAbatimento.ValorAbater);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal valor) => formAbatimento.ValorAbater = valor));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(8);
            builder.AddComponentParameter(9, "Typo", Typo.caption);
            builder.AddComponentParameter(10, "Color", Color.Secondary);
            builder.AddComponentParameter(11, "ChildContent", Marcacao("Não pode ultrapassar o saldo disponível."));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each layout helper wraps its output in a region opened at the caller's sequence number.
        /// Inside that region the helper numbers its own frames from 0, so the same helper can be
        /// called several times in one parent without sequence collisions. Class and Color are
        /// added only when given, leaving the MudText defaults otherwise.
        /// </summary>
        private static void AdicionarTitulo(RenderTreeBuilder builder, int sequencia, Typo typo, Color? cor, string? classe, string conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            if (classe != null)
                builder.AddComponentParameter(2, "Class", classe);
            if (cor.HasValue)
                builder.AddComponentParameter(3, "Color", cor.Value);
            // The content goes through Marcacao, so titles may contain HTML tags such as strong.
            builder.AddComponentParameter(4, "ChildContent", Marcacao(conteudo));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void AdicionarItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            // Full width (12 of 12 columns) on extra-small screens, and md columns from medium
            // size up. For example, md 6 is half a row and md 3 a quarter.
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", md);
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void AdicionarCabecalho(RenderTreeBuilder builder, int sequencia, string titulo, string? estilo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
                builder.AddComponentParameter(1, "Style", estilo);
            builder.AddComponentParameter(2, "ChildContent", Texto(titulo));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void AdicionarCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            // DataLabel names the column for MudTable's stacked small-screen layout, which is why
            // each cell repeats its header text.
            builder.AddComponentParameter(1, "DataLabel", rotulo);
            builder.AddComponentParameter(2, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The field is read-only, so its value can only come from the search modal. Only the
        /// Consulta filter can be cleared, through the adornment once a value is chosen, since
        /// read-only fields hide the clear button; in the form a choice can only be replaced by
        /// another.
        /// </summary>
        private void AdicionarCampoPesquisa(RenderTreeBuilder builder, string valor, string rotulo, TipoPesquisa tipo, bool filtroConsulta)
        {
            // Value is shown without a ValueChanged binding, so the field only reflects valor. The
            // displayed text changes only when the modal or LimparFiltro updates the backing state
            // and the page re-renders.
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", rotulo);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            if (filtroConsulta)
                builder.AddComponentParameter(4, "Margin", Margin.Dense);
            builder.AddComponentParameter(5, "ReadOnly", true);
            builder.AddComponentParameter(6, "Adornment", Adornment.End);
            // The icon is chosen when the field renders. Form fields and an empty filter show the
            // search icon; a filled filter shows Clear. For example, after picking a creditor in
            // Consulta the icon becomes Clear, and clicking it empties the filter.
            builder.AddComponentParameter(7, "AdornmentIcon", !filtroConsulta || string.IsNullOrEmpty(valor) ? IconePesquisa : Icons.Material.Filled.Clear);
            builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // Repeats the icon's condition with the valor captured at render time, so the
                // click does what the displayed icon shows.
                if (!filtroConsulta || string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    LimparFiltro();
            }));
            if (filtroConsulta)
            {
                builder.AddComponentParameter(9, "Clearable", true);
                builder.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltro));
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Plain editable text bound through aoAlterar, which writes straight into the
        /// formAbatimento property the caller passes.
        /// </summary>
        private void AdicionarCampoTexto(RenderTreeBuilder builder, string rotulo, string dica, string valor, Action<string> aoAlterar)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", rotulo);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Placeholder", dica);
            builder.AddComponentParameter(4, "Value", valor);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, aoAlterar));
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds a nullable date through DateChanged. Dense margin is used only for the compact
        /// query filters.
        /// </summary>
        private void AdicionarData(RenderTreeBuilder builder, string rotulo, bool denso, DateTime? data, Action<DateTime?> aoAlterar)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", rotulo);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            if (denso)
                builder.AddComponentParameter(3, "Margin", Margin.Dense);
            builder.AddComponentParameter(4, "Date", data);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, aoAlterar));
            builder.CloseComponent();
        }

        /// <summary>
        /// Marcacao inserts its string as raw HTML, while Texto adds it as text that Blazor
        /// encodes. Fixed labels with tags use Marcacao, and values read from entities go through
        /// Texto.
        /// </summary>
        private static RenderFragment Marcacao(string conteudo) => builder => builder.AddMarkupContent(0, conteudo);

        private static RenderFragment Texto(string? conteudo) => builder => builder.AddContent(0, conteudo);
        #endregion

        #region Inicialização e Consulta
        /// <summary>
        /// Both caches are loaded before the first query, so the modals can list creditors and
        /// documents without calling the services again.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The literal filter arguments are passed to the services exactly as written; the
            // lists returned become the modal contents for the whole life of the page.
            cacheCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");

            // Consulta inicial já traz os créditos disponíveis
            await PesquisarAsync();
        }

        /// <summary>
        /// Only CredorId is sent to the service. The date range is applied afterwards in memory,
        /// and each bound is optional and inclusive. Both comparisons include time of day, so a
        /// record is kept only when its DataRegistro lies between the two DateTime values exactly
        /// as they were chosen.
        /// </summary>
        private async Task PesquisarAsync()
        {
            creditos = await CredorAdiantadoService.BuscarFiltradoAsync(filtro.CredorId, null);

            if (filtro.DataInicio.HasValue)
                creditos = creditos.Where(c => c.DataRegistro >= filtro.DataInicio.Value).ToList();

            if (filtro.DataFim.HasValue)
                creditos = creditos.Where(c => c.DataRegistro <= filtro.DataFim.Value).ToList();
        }
        #endregion

        #region Ações do Usuário
        /// <summary>
        /// Creates a new form instead of reusing the old one, so no creditor, document or number
        /// from an earlier use carries over. The value is prefilled with the whole balance.
        /// </summary>
        private void PrepararUsoCredito(CredorAdiantado adiantamento)
        {
            creditoSelecionado = adiantamento;

            // Inicia o form de abatido sugerindo os dados do crédito
            formAbatimento = new FormAbatimento
            {
                DataEmissao = DateTime.Today,
                DataVencimento = DateTime.Today,
                ValorAbater = adiantamento.ValorCredito // Sugere o valor total, mas permite editar parcial
            };

            visaoAtual = VisaoAtiva.Cadastro;
        }

        /// <summary>
        /// Runs after EditForm validation succeeds. It checks the two modal selections and the
        /// value range in order and stops at the first failure with a snackbar message, leaving the
        /// form as it is for correction.
        /// </summary>
        private async Task ProcessarAbatimentoAsync()
        {
            // Validações Locais
            if (formAbatimento.CredorDestinoId == 0)
            {
                Snackbar.Add("Selecione o Credor de Destino para este abatimento.", Severity.Error);
                return;
            }

            if (formAbatimento.DocumentoId == 0)
            {
                Snackbar.Add("Selecione um Documento para o título.", Severity.Error);
                return;
            }

            // The upper bound uses a lifted comparison against the nullable balance. With a
            // balance of 500.00, 600.00 is rejected, 500.00 passes, and 0 or a negative value
            // fails the first test.
            if (formAbatimento.ValorAbater <= 0 || formAbatimento.ValorAbater > creditoSelecionado?.ValorCredito)
            {
                Snackbar.Add("O valor a abater deve ser maior que zero e menor ou igual ao saldo disponível.", Severity.Error);
                return;
            }

            try
            {
                // Blank or null optional fields are replaced here: the number becomes "S/N",
                // missing dates become today, and null observations become empty.
                var command = new ConsumirCreditoAdiantadoCommand(
                    CredorAdiantadoId: creditoSelecionado!.Id,
                    CredorDestinoId: formAbatimento.CredorDestinoId,
                    DocumentoId: formAbatimento.DocumentoId,
                    NumeroDocumento: string.IsNullOrWhiteSpace(formAbatimento.NumeroDocumento) ? "S/N" : formAbatimento.NumeroDocumento,
                    DataEmissao: formAbatimento.DataEmissao ?? DateTime.Today,
                    DataVencimento: formAbatimento.DataVencimento ?? DateTime.Today,
                    ValorAbater: formAbatimento.ValorAbater,
                    Observacoes: formAbatimento.Observacoes ?? string.Empty,
                    ""
                );

                // Any exception from the service is caught below and shown as "Erro: " plus its
                // message. In that case the page stays in Cadastro with the form filled, so the
                // user can retry.
                await CredorAdiantadoService.ConsumirCreditoGerandoTituloAsync(command);

                Snackbar.Add("Título gerado e crédito consumido com sucesso!", Severity.Success);

                // Leaves the form first and then reloads with the current filter, so the table
                // shows the balance after consumption when the callback's re-render happens.
                VoltarConsulta();
                await PesquisarAsync(); // Recarrega saldos da tabela
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Erro: {ex.Message}", Severity.Error);
            }
        }

        /// <summary>
        /// Resets both the view and the data that belong to the form; creditoSelecionado and
        /// formAbatimento are never kept once the page is back in Consulta.
        /// </summary>
        private void VoltarConsulta()
        {
            visaoAtual = VisaoAtiva.Consulta;
            creditoSelecionado = null;
            formAbatimento = new FormAbatimento();
        }

        // ==========================================
        // CONTROLE DO MODAL DE PESQUISA
        // ==========================================
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // pesquisaAtual is saved before the modal opens. The selection callback reads it to
            // tell whether the picked object should fill a creditor or a document field.
            pesquisaAtual = tipo;
            if (tipo == TipoPesquisa.Credor)
            {
                itensPesquisa = cacheCredores;
                tituloModalPesquisa = "Filtrar Credor";
            }
            else if (tipo == TipoPesquisa.Documento)
            {
                itensPesquisa = cacheDocumentos;
                tituloModalPesquisa = "Selecionar Documento";
            }

            exibirModalPesquisa = true;
        }

        /// <summary>
        /// Only clears the filter fields. creditos keeps the last result until Consultar Créditos
        /// is clicked again.
        /// </summary>
        private void LimparFiltro()
        {
            filtro.CredorId = null;
            filtro.NomeCredor = "";
        }

        private void ReceberSelecaoModal(object selecionado)
        {
            // Routes the picked item by the active view. In Consulta only a Credor is accepted and
            // fills the filter; in Cadastro a Credor fills the destination creditor and a
            // Documento fills the document type. Items whose type does not match the search are
            // ignored.
            if (visaoAtual == VisaoAtiva.Consulta)
            {
                if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor cred)
                {
                    filtro.CredorId = cred.Id;
                    filtro.NomeCredor = cred.Nome;
                }
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                if (pesquisaAtual == TipoPesquisa.Credor && selecionado is Credor cred)
                {
                    formAbatimento.CredorDestinoId = cred.Id;
                    formAbatimento.CredorDestinoNome = cred.Nome;
                }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc)
                {
                    formAbatimento.DocumentoId = doc.Id;
                    formAbatimento.DocumentoNome = doc.Nome;
                }
            }
        }

        /// <summary>
        /// Only hides the modal; the loaded item list and title stay until the next AbrirPesquisa
        /// replaces them.
        /// </summary>
        private void FecharModalPesquisa() => exibirModalPesquisa = false;

        /// <summary>
        /// Reads the code for the modal. Objects that are neither Credor nor Documento produce an
        /// empty string.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Credor c) return c.Codigo;
            if (obj is Documento d) return d.Codigo;
            return "";
        }

        /// <summary>
        /// Gives the modal its description text, using the same type checks as GetCodigoItem and
        /// the same empty-string result for any other type.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Credor c) return c.Nome;
            if (obj is Documento d) return d.Nome;
            return "";
        }
        #endregion
    }
}
