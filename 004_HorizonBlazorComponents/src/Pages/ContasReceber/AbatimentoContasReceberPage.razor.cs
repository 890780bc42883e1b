/*
 * Lists customers' advance-payment credits and lets the user consume one by generating a
 * receivable title against it. The page switches between a query view (filters plus a credit grid)
 * and a form view, controlled by visaoAtual, and builds its markup by hand in BuildRenderTree
 * through small region-based helpers. Customer and document lists are loaded once at start and
 * reused by a single shared search modal; ReceberSelecaoModal routes each pick to the filter or
 * the form depending on the active view. Choosing a credit in the grid fills the form, and
 * submitting calls the service, then returns to the query view and reloads the grid.
 */
using System.Globalization;
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.ContasReceber;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasReceber;

/// <summary>
/// Página de Abatimento via Crédito de Cliente Adiantado (Contas a Receber).
/// </summary>
[Authorize(Roles = "ContasReceber.AbatimentoContasReceber,Administrador")]
[Route("/abatimentocontasreceber")]
public class AbatimentoContasReceberPage : ComponentBase
{
    #region Dependency Injection

    /// <summary>
    /// Snackbar shows every validation message and the success or error result of the abatement
    /// submission.
    /// </summary>
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private DocumentoService DocumentoService { get; set; } = default!;

    [Inject]
    private ClienteService ClienteService { get; set; } = default!;

    [Inject]
    private ClienteAdiantadoService ClienteAdiantadoService { get; set; } = default!;

    #endregion

    #region Enum UI

    /// <summary>
    /// Selects which half of the page BuildRenderTree draws; the search modal is drawn in both
    /// views.
    /// </summary>
    private enum VisaoAtiva
    {
        Consulta,
        Cadastro
    }

    /// <summary>
    /// Remembers which list the shared modal was opened for, so the selection handler knows how to
    /// read the chosen item.
    /// </summary>
    private enum TipoPesquisa
    {
        Cliente,
        Documento
    }

    // Estado da Tela
    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

    // Filtro de Consulta
    private FiltroAbatimentoLocal filtro = new();

    // Tabela de Créditos
    private List<ClienteAdiantado>? creditos;
    /// <summary>
    /// Non-null only while in the Cadastro view: PrepararUsoCredito sets it and VoltarConsulta
    /// clears it, and the form rendering dereferences it with that assumption.
    /// </summary>
    private ClienteAdiantado? creditoSelecionado;

    // Formulário de Novo Título (para consumo de crédito)
    private FormAbatimento formAbatimento = new();

    // Pesquisa Modal
    private bool exibirModalPesquisa;
    private string tituloModalPesquisa = "";
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Points at one of the two caches below, swapped by AbrirPesquisa; the modal receives items as
    /// plain objects and reads them through GetCodigoItem and GetDescricaoItem.
    /// </summary>
    private IEnumerable<object>? itensPesquisa;
    private List<Cliente> cacheClientes = new();
    private List<Documento> cacheDocumentos = new();

    #endregion

    #region Inicializacao

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        // Carrega cache base de dropdowns
        cacheClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        // Both caches are filled before the first search, so the modal has data as soon as the
        // page finishes initializing.
        cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");

        // Busca inicial da grid principal
        await PesquisarAsync();
    }

    #endregion

    #region Renderizacao

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Top-level sequence numbers are fixed literals so the renderer's diff can match frames
        // across renders; each helper opens its own region, so numbering inside helpers can
        // restart at 0.
        AdicionarTexto(builder, 0, "Gestão de Abatimentos - Contas a Receber", Typo.h4, "mb-4");

        builder.OpenComponent<MudDivider>(1);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.CloseComponent();

        // Only one view's content is emitted per render; switching visaoAtual in an event handler
        // swaps the whole body on the next render.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            AdicionarPapel(builder, 3, "pa-4 mb-6", RenderizarFiltros);
            AdicionarPapel(builder, 4, "pa-4 mb-6", RenderizarCreditos);
        }
        else if (visaoAtual == VisaoAtiva.Cadastro)
        {
            AdicionarPapel(builder, 5, "pa-6 mb-6", RenderizarCadastro);
        }

        // The modal is always part of the tree and shown or hidden through the Exibindo parameter
        // rather than being added and removed.
        builder.OpenComponent<ModalPesquisaGenerica>(6);
        builder.AddComponentParameter(7, "Exibindo", exibirModalPesquisa);
        builder.AddComponentParameter(8, "TituloModal", tituloModalPesquisa);
        builder.AddComponentParameter(9, "Itens", itensPesquisa);
        builder.AddComponentParameter(10, "GetCodigo", (Func<object, string>)GetCodigoItem);
        builder.AddComponentParameter(11, "GetDescricao", (Func<object, string>)GetDescricaoItem);
        // The callback is bound to this component, so after a selection the page re-renders and
        // the read-only fields show the new name.
        builder.AddComponentParameter(12, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
        builder.AddComponentParameter(13, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
        builder.CloseComponent();
    }

    private void RenderizarFiltros(RenderTreeBuilder builder)
    {
        AdicionarTexto(builder, 0, "<strong>Filtros de Pesquisa (Créditos Disponíveis de Clientes)</strong>", Typo.h6, "mb-4", Color.Primary);

        builder.OpenComponent<MudGrid>(1);
        // Each grid item is a lambda that reads filtro at render time, so the fields reflect the
        // current filter after every re-render.
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(grade =>
        {
            AdicionarItem(grade, 0, 6, item => AdicionarCampoPesquisa(item, 0, filtro.NomeCliente, "Cliente (Origem do Adiantamento)", TipoPesquisa.Cliente, filtroConsulta: true));
            AdicionarItem(grade, 1, 3, item => AdicionarSeletorData(item, 0, "Período (Início)", filtro.DataInicio, valor => filtro.DataInicio = valor, Margin.Dense));
            AdicionarItem(grade, 2, 3, item => AdicionarSeletorData(item, 0, "Período (Fim)", filtro.DataFim, valor => filtro.DataFim = valor, Margin.Dense));
        }));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "mt-4");
        builder.OpenComponent<MudButton>(5);
        builder.AddComponentParameter(6, "Color", Color.Primary);
        builder.AddComponentParameter(7, "Variant", Variant.Filled);
        // The button re-runs the query with whatever client and period are currently in filtro.
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Consultar Créditos")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderizarCreditos(RenderTreeBuilder builder)
    {
        AdicionarTexto(builder, 0, "<strong>Saldos de Adiantamento Encontrados</strong>", Typo.h6, "mb-4", Color.Dark);

        // Null means no query has completed yet, which can be seen during the first render while
        // OnInitializedAsync is still awaiting; an empty list means the query ran and found
        // nothing.
        if (creditos == null)
        {
            AdicionarTexto(builder, 1, "<em>Realize uma consulta para carregar os dados...</em>");
            return;
        }

        if (!creditos.Any())
        {
            AdicionarTexto(builder, 2, "Nenhum crédito em aberto encontrado.", cor: Color.Error);
            return;
        }

        builder.OpenComponent<MudTable<ClienteAdiantado>>(3);
        builder.AddComponentParameter(4, "Items", creditos);
        builder.AddComponentParameter(5, "Hover", true);
        builder.AddComponentParameter(6, "Striped", true);
        builder.AddComponentParameter(7, "Elevation", 0);
        builder.AddComponentParameter(8, "HeaderContent", (RenderFragment)RenderizarCabecalhoCreditos);
        // RowTemplate is called once per credit; the closure captures that credit so the row's
        // button acts on its own item.
        builder.AddComponentParameter(9, "RowTemplate", (RenderFragment<ClienteAdiantado>)(credito => linha => RenderizarLinhaCredito(linha, credito)));
        builder.CloseComponent();
    }

    private void RenderizarCabecalhoCreditos(RenderTreeBuilder builder)
    {
        AdicionarCabecalho(builder, 0, "Data Registo");
        AdicionarCabecalho(builder, 1, "Cliente");
        AdicionarCabecalho(builder, 2, "Titularidade");
        AdicionarCabecalho(builder, 3, "Observação de Origem");
        AdicionarCabecalho(builder, 4, "Saldo de Crédito (R$)");
        AdicionarCabecalho(builder, 5, "Ações", "width:150px;");
    }

    private void RenderizarLinhaCredito(RenderTreeBuilder builder, ClienteAdiantado credito)
    {
        AdicionarCelula(builder, 0, "Data Registo", celula => celula.AddContent(0, credito.DataRegistro.ToString("dd/MM/yyyy")));
        AdicionarCelula(builder, 1, "Cliente", celula => celula.AddContent(0, credito.Cliente?.Nome));
        AdicionarCelula(builder, 2, "Titularidade", celula => celula.AddContent(0, credito.Titularidade?.Nome));
        AdicionarCelula(builder, 3, "Observação de Origem", celula =>
        {
            celula.OpenComponent<MudText>(0);
            celula.AddComponentParameter(1, "Typo", Typo.body2);
            celula.AddComponentParameter(2, "Class", "text-muted");
            celula.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, credito.Observacao)));
            celula.CloseComponent();
        });
        AdicionarCelula(builder, 4, "Saldo de Crédito (R$)", celula =>
        {
            celula.OpenComponent<MudText>(0);
            celula.AddComponentParameter(1, "Color", Color.Success);
            celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
            {
                texto.OpenElement(0, "strong");
                // The balance is formatted as Brazilian currency regardless of the server culture,
                // for example 1234.5 becomes R$ 1.234,50.
                texto.AddContent(1, credito.ValorCredito.ToString("C2", new CultureInfo("pt-BR")));
                texto.CloseElement();
            }));
            celula.CloseComponent();
        });
        AdicionarCelula(builder, 5, "Ações", celula =>
        {
            celula.OpenComponent<MudButton>(0);
            celula.AddComponentParameter(1, "Color", Color.Success);
            celula.AddComponentParameter(2, "Size", Size.Small);
            celula.AddComponentParameter(3, "Variant", Variant.Filled);
            // Captures the row's credit so clicking switches to the form view preloaded with that
            // credit.
            celula.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararUsoCredito(credito)));
            celula.AddComponentParameter(5, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Utilizar Crédito")));
            celula.CloseComponent();
        });
    }

    private void RenderizarCadastro(RenderTreeBuilder builder)
    {
        AdicionarTexto(builder, 0, "Lançar Título a Receber (Consumo de Adiantamento)", Typo.h5, "mb-4");

        builder.OpenComponent<MudAlert>(1);
        builder.AddComponentParameter(2, "Severity", Severity.Info);
        builder.AddComponentParameter(3, "Class", "mb-4");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(alerta =>
        {
            alerta.OpenComponent<MudText>(0);
            alerta.AddComponentParameter(1, "ChildContent", (RenderFragment)(texto =>
            {
                texto.AddMarkupContent(0, "<strong>Cliente Origem (Adiantamento):</strong> ");
                // The null-conditional reads keep the alert from throwing if the credit or its
                // customer is missing; nothing is written in that case.
                texto.AddContent(1, creditoSelecionado?.Cliente?.Nome);
            }));
            alerta.CloseComponent();

            alerta.OpenComponent<MudText>(2);
            alerta.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderizarSaldoDisponivel);
            alerta.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditForm>(5);
        builder.AddComponentParameter(6, "Model", formAbatimento);
        // OnValidSubmit runs only after the EditForm's validation passes; the required selections
        // and the value range are then checked again by hand in ProcessarAbatimentoAsync.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ProcessarAbatimentoAsync));
        // The EditContext argument is ignored and the same fields fragment is returned for every
        // render.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(contexto => RenderizarCamposFormulario));
        builder.CloseComponent();
    }

    private void RenderizarSaldoDisponivel(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<strong>Saldo Disponível para Abatimento:</strong> ");
        builder.OpenElement(1, "span");
        builder.AddAttribute(2, "style", "font-weight: bold; font-size: 1.1em; color: var(--mud-palette-success);");
        // Uses the same pt-BR currency format as the grid so the balance reads identically on both
        // screens.
        builder.AddContent(3, creditoSelecionado?.ValorCredito.ToString("C2", new CultureInfo("pt-BR")));
        builder.CloseElement();
    }

    private void RenderizarCamposFormulario(RenderTreeBuilder builder)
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
                AdicionarTexto(cabecalho, 0, "<strong>Dados do Título a Receber</strong>", Typo.subtitle1, cor: Color.Primary)));
            cartao.CloseComponent();

            cartao.OpenComponent<MudCardContent>(2);
            cartao.AddComponentParameter(3, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<MudGrid>(0);
                conteudo.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderizarGradeFormulario);
                conteudo.CloseComponent();
            }));
            cartao.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex gap-2");

        builder.OpenComponent<MudButton>(7);
        // As a submit button inside the EditForm it triggers validation and then OnValidSubmit,
        // instead of calling the handler directly.
        builder.AddComponentParameter(8, "ButtonType", ButtonType.Submit);
        builder.AddComponentParameter(9, "Color", Color.Success);
        builder.AddComponentParameter(10, "Variant", Variant.Filled);
        builder.AddComponentParameter(11, "Size", Size.Large);
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Gerar Título e Abater")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Color", Color.Default);
        builder.AddComponentParameter(15, "Variant", Variant.Outlined);
        builder.AddComponentParameter(16, "Size", Size.Large);
        // Cancel discards the form and the selected credit without calling any service.
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarConsulta));
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderizarGradeFormulario(RenderTreeBuilder grade)
    {
        // Customer and document are chosen only through the modal; the form keeps both the id used
        // in the request and the name shown in the field.
        AdicionarItem(grade, 0, 5, item => AdicionarCampoPesquisa(item, 0, formAbatimento.ClienteDestinoNome, "Cliente (Destino do Abatimento)", TipoPesquisa.Cliente));
        AdicionarItem(grade, 1, 4, item => AdicionarCampoPesquisa(item, 0, formAbatimento.DocumentoNome, "Documento (Tipo)", TipoPesquisa.Documento));
        AdicionarItem(grade, 2, 3, item => AdicionarCampoTexto(item, 0, "Nº Doc", "Ex: 1234", formAbatimento.NumeroDocumento, valor => formAbatimento.NumeroDocumento = valor));
        // The due date has no field here, so DataVencimento keeps the value set by
        // PrepararUsoCredito.
        AdicionarItem(grade, 3, 3, item => AdicionarSeletorData(item, 0, "Data de Emissão", formAbatimento.DataEmissao, valor => formAbatimento.DataEmissao = valor));
        AdicionarItem(grade, 4, 6, item => AdicionarCampoTexto(item, 0, "Observações do Título", "Descreva a finalidade...", formAbatimento.Observacoes, valor => formAbatimento.Observacoes = valor));
        AdicionarItem(grade, 5, 4, item =>
        {
            item.OpenComponent<MudNumericField<decimal>>(0);
            item.AddComponentParameter(1, "Label", "Valor a Abater (R$)");
            item.AddComponentParameter(2, "Variant", Variant.Outlined);
            item.AddComponentParameter(3, "Min", 0.01m);
            // Max is the selected credit's balance, so the field cannot be set above what the
            // credit holds; this render runs only in the Cadastro view, where creditoSelecionado
            // has been set.
            item.AddComponentParameter(4, "Max", creditoSelecionado!.ValorCredito);
            item.AddComponentParameter(5, "Style", "font-weight: bold; color: var(--mud-palette-error);");
            item.AddComponentParameter(6, "Value", formAbatimento.ValorAbater);
            item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor => formAbatimento.ValorAbater = valor));
            item.CloseComponent();

            AdicionarTexto(item, 8, "Não pode ultrapassar o saldo disponível.", Typo.caption, cor: Color.Secondary);
        });
    }

    /// <summary>
    /// Content is added as markup, so callers can pass tags such as strong or em; callers here pass
    /// fixed text only.
    /// </summary>
    private static void AdicionarTexto(RenderTreeBuilder builder, int sequencia, string marcacao, Typo? typo = null, string? classe = null, Color? cor = null)
    {
        // Wrapping each helper in a region gives its inner sequence numbers their own space, which
        // lets helpers be called repeatedly with 0-based numbering.
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudText>(0);
        // Optional parameters are only set when given, leaving MudText's own defaults in place
        // otherwise.
        if (typo.HasValue)
            builder.AddComponentParameter(1, "Typo", typo.Value);
        if (classe != null)
            builder.AddComponentParameter(2, "Class", classe);
        if (cor.HasValue)
            builder.AddComponentParameter(3, "Color", cor.Value);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(conteudo => conteudo.AddMarkupContent(0, marcacao)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AdicionarPapel(RenderTreeBuilder builder, int sequencia, string classe, RenderFragment conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", classe);
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AdicionarItem(RenderTreeBuilder builder, int sequencia, int md, RenderFragment conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        // Every item spans the full width on small screens and the given md column count on medium
        // and larger ones.
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", md);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AdicionarCabecalho(RenderTreeBuilder builder, int sequencia, string texto, string? estilo = null)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTh>(0);
        if (estilo != null)
            builder.AddComponentParameter(1, "Style", estilo);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AdicionarCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", rotulo);
        builder.AddComponentParameter(2, "ChildContent", conteudo);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the read-only lookup field used for both the filter and the form; filtroConsulta adds
    /// the dense margin and the clear behaviour that only the filter has.
    /// </summary>
    private void AdicionarCampoPesquisa(RenderTreeBuilder builder, int sequencia, string valor, string rotulo, TipoPesquisa tipo, bool filtroConsulta = false)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "Label", rotulo);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        if (filtroConsulta)
            builder.AddComponentParameter(4, "Margin", Margin.Dense);
        // The field is read-only, so its value changes only through a modal selection or, on the
        // filter, the adornment, which clears a chosen value since read-only fields hide the clear
        // button.
        builder.AddComponentParameter(5, "ReadOnly", true);
        builder.AddComponentParameter(6, "Adornment", Adornment.End);
        // With filtroConsulta and a chosen value the icon becomes Clear, otherwise Search; for
        // example an empty filter shows Search, and after picking a customer it shows Clear.
        builder.AddComponentParameter(7, "AdornmentIcon", !filtroConsulta || string.IsNullOrEmpty(valor) ? Icons.Material.Filled.Search : Icons.Material.Filled.Clear);
        builder.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // valor is the value captured when this field was rendered, matching the icon that was
            // drawn; form fields always open the search.
            if (!filtroConsulta || string.IsNullOrEmpty(valor))
                AbrirPesquisa(tipo);
            else
                LimparFiltro();
        }));
        if (filtroConsulta)
        {
            builder.AddComponentParameter(9, "Clearable", true);
            // Clearable and OnClearButtonClick are set only for the filter and route to the same
            // LimparFiltro as the adornment.
            builder.AddComponentParameter(10, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltro));
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AdicionarCampoTexto(RenderTreeBuilder builder, int sequencia, string rotulo, string placeholder, string valor, Action<string> alterar)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", rotulo);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Placeholder", placeholder);
        builder.AddComponentParameter(4, "Value", valor);
        // ValueChanged writes back through the supplied setter, so the field and the form object
        // stay in sync without two-way binding syntax.
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AdicionarSeletorData(RenderTreeBuilder builder, int sequencia, string rotulo, DateTime? data, Action<DateTime?> alterar, Margin? margem = null)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudDatePicker>(0);
        builder.AddComponentParameter(1, "Label", rotulo);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        if (margem.HasValue)
            builder.AddComponentParameter(3, "Margin", margem.Value);
        builder.AddComponentParameter(4, "Date", data);
        // The picker can report null when cleared, which is why both the filter and form dates are
        // nullable.
        builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion

    #region Metodos de Acao

    /// <summary>
    /// Executa a pesquisa de créditos de clientes adiantados com base no cliente filtrado.
    /// </summary>
    private async Task PesquisarAsync()
    {
        // filtro.ClienteId is passed as it stands, including null when no customer is chosen; the
        // date range is applied afterwards on the returned list.
        creditos = await ClienteAdiantadoService.BuscarFiltradoAsync(filtro.ClienteId, null);

        // The chosen period is applied in memory to the registration date, both ends inclusive.
        if (filtro.DataInicio.HasValue)
            creditos = creditos.Where(c => c.DataRegistro >= filtro.DataInicio.Value).ToList();

        // For example, with a start of 01/03 and an end of 31/03, a credit registered on 15/03
        // stays in the list and one from 01/04 is dropped.
        if (filtro.DataFim.HasValue)
            creditos = creditos.Where(c => c.DataRegistro <= filtro.DataFim.Value).ToList();
    }

    /// <summary>
    /// Prepara o estado da tela para consumir/abater o valor de um crédito de adiantamento selecionado.
    /// </summary>
    private void PrepararUsoCredito(ClienteAdiantado adiantamento)
    {
        // The chosen credit stays referenced so the form can show its customer and balance and so
        // the request carries its Id.
        creditoSelecionado = adiantamento;

        // A new form is created each time so values from a previous abatement never carry over;
        // the amount starts at the full balance, for example 150,00 when the credit holds 150,00.
        formAbatimento = new FormAbatimento
        {
            DataEmissao = DateTime.Today,
            DataVencimento = DateTime.Today,
            ValorAbater = adiantamento.ValorCredito
        };

        visaoAtual = VisaoAtiva.Cadastro;
    }

    /// <summary>
    /// Processa a solicitação de abatimento de crédito real para gerar o título definitivo a receber.
    /// </summary>
    private async Task ProcessarAbatimentoAsync()
    {
        // Zero is the default id for an unselected customer or document, so these checks detect an
        // empty modal selection.
        if (formAbatimento.ClienteDestinoId == 0)
        {
            Snackbar.Add("Selecione o Cliente de Destino para este abatimento.", Severity.Error);
            return;
        }

        if (formAbatimento.DocumentoId == 0)
        {
            Snackbar.Add("Selecione um Documento para o título.", Severity.Error);
            return;
        }

        // The amount must lie in (0, balance]: with a balance of 150,00, values of 0 or 200,00 are
        // rejected and 150,00 is accepted; if creditoSelecionado were null the lifted comparison
        // is false and only the lower bound applies.
        if (formAbatimento.ValorAbater <= 0 || formAbatimento.ValorAbater > creditoSelecionado?.ValorCredito)
        {
            Snackbar.Add("O valor a abater deve ser maior que zero e menor ou igual ao saldo disponível.", Severity.Error);
            return;
        }

        try
        {
            // Blank or missing form values are replaced before the call: an empty document number
            // becomes the literal S/N, missing dates become today, and null observations become an
            // empty string.
            var request = new ConsumirCreditoAdiantadoCommand(
                ClienteAdiantadoId: creditoSelecionado!.Id,
                ClienteDestinoId: formAbatimento.ClienteDestinoId,
                DocumentoId: formAbatimento.DocumentoId,
                NumeroDocumento: string.IsNullOrWhiteSpace(formAbatimento.NumeroDocumento) ? "S/N" : formAbatimento.NumeroDocumento,
                DataEmissao: formAbatimento.DataEmissao ?? DateTime.Today,
                DataVencimento: formAbatimento.DataVencimento ?? DateTime.Today,
                ValorAbater: formAbatimento.ValorAbater,
                Observacoes: formAbatimento.Observacoes ?? string.Empty,
                "");

            await ClienteAdiantadoService.ConsumirCreditoGerandoTituloAsync(request);

            Snackbar.Add("Título gerado e crédito consumido com sucesso!", Severity.Success);

            // The view is reset before reloading, so the grid the user returns to is reloaded
            // after the service call.
            VoltarConsulta();
            await PesquisarAsync();
        }
        catch (Exception ex)
        {
            // On failure the page stays in the form view with every entered value kept, so the
            // user can correct and resubmit.
            Snackbar.Add($"Erro: {ex.Message}", Severity.Error);
        }
    }

    /// <summary>
    /// Volta o estado visual para a tela de consulta de créditos principal.
    /// </summary>
    private void VoltarConsulta()
    {
        visaoAtual = VisaoAtiva.Consulta;
        creditoSelecionado = null;
        // Replacing the form object clears the selections and typed values for the next credit.
        formAbatimento = new FormAbatimento();
    }

    #region Lógica do Modal Genérico

    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;

        if (tipo == TipoPesquisa.Cliente)
        {
            // Both caches come from OnInitializedAsync and are not reloaded, so the modal lists
            // the items loaded when the page opened.
            itensPesquisa = cacheClientes;
            tituloModalPesquisa = "Filtrar Cliente";
        }
        else if (tipo == TipoPesquisa.Documento)
        {
            itensPesquisa = cacheDocumentos;
            tituloModalPesquisa = "Selecionar Documento";
        }

        // Opening only sets state; the modal appears on the re-render that follows this event
        // handler.
        exibirModalPesquisa = true;
    }

    private void LimparFiltro()
    {
        // Clearing only the filter fields does not re-run the query; the grid changes when the
        // user clicks Consultar Créditos.
        filtro.ClienteId = null;
        filtro.NomeCliente = "";
    }

    private void ReceberSelecaoModal(object selecionado)
    {
        // The same modal serves both views, so the active view decides where a selection lands; in
        // Consulta only a customer is accepted, and a document picked there is ignored.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente cli)
            {
                filtro.ClienteId = cli.Id;
                filtro.NomeCliente = cli.Nome;
            }
        }
        else if (visaoAtual == VisaoAtiva.Cadastro)
        {
            // In Cadastro the pick fills either the destination customer or the document, matching
            // the type the modal was opened for.
            if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente cli)
            {
                formAbatimento.ClienteDestinoId = cli.Id;
                formAbatimento.ClienteDestinoNome = cli.Nome;
            }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc)
            {
                formAbatimento.DocumentoId = doc.Id;
                formAbatimento.DocumentoNome = doc.Nome;
            }
        }
    }

    private void FecharModalPesquisa() => exibirModalPesquisa = false;

    /// <summary>
    /// Items that are neither Cliente nor Documento yield an empty string instead of throwing.
    /// </summary>
    private string GetCodigoItem(object obj) =>
        obj is Cliente c ? c.Codigo :
        obj is Documento d ? d.Codigo : "";

    private string GetDescricaoItem(object obj) =>
        obj is Cliente c ? c.Nome :
        obj is Documento d ? d.Nome : "";

    #endregion

    #endregion

    #region Classes Internas (Flat Variables)

    /// <summary>
    /// Classe interna plana para transportar os dados do formulário de abatimento de crédito.
    /// </summary>
    public class FormAbatimento
    {
        /// <summary>
        /// Zero means no customer chosen; ProcessarAbatimentoAsync refuses to submit in that state.
        /// </summary>
        public int ClienteDestinoId { get; set; }
        public string ClienteDestinoNome { get; set; } = string.Empty;

        /// <summary>
        /// Zero means no document chosen, checked the same way before submission.
        /// </summary>
        public int DocumentoId { get; set; }
        public string DocumentoNome { get; set; } = string.Empty;

        public string NumeroDocumento { get; set; } = string.Empty;
        public DateTime? DataEmissao { get; set; } = DateTime.Today;
        /// <summary>
        /// Nothing on the form edits this date, so it keeps the value given when the credit was
        /// selected.
        /// </summary>
        public DateTime? DataVencimento { get; set; } = DateTime.Today;
        /// <summary>
        /// Starts at zero here but is set to the full credit balance by PrepararUsoCredito.
        /// </summary>
        public decimal ValorAbater { get; set; }
        public string Observacoes { get; set; } = string.Empty;
    }

    /// <summary>
    /// Classe interna plana para capturar critérios da tela de consulta.
    /// </summary>
    public class FiltroAbatimentoLocal
    {
        /// <summary>
        /// Null means no customer filter; the value is filled from the modal and cleared by
        /// LimparFiltro.
        /// </summary>
        public int? ClienteId { get; set; }
        /// <summary>
        /// Both period ends are optional and inclusive; either one can be set alone.
        /// </summary>
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string NomeCliente { get; set; } = string.Empty;
    }

    #endregion
}
