/*
 * Shows the bank list at /banco and lets the user filter it, add a bank, edit one or delete one,
 * with the whole MudBlazor UI built in code. A single flag picks what is drawn: either the filter
 * and the table, or the form alone. The table reads the Bancos list, which the bank service
 * replaces on the first load, on each search or filter reset, and after each save or delete. The
 * form edits a separate FormBanco copy, so typing never changes table rows until a save reloads
 * the list. Before deleting, the page asks the service whether the bank has links, and it offers
 * confirmation only when there are none.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;

namespace Horizon.Blazor.Components.Pages.Essenciais;

/// <summary>
/// The page has no markup file. BuildRenderTree and the Renderizar methods build every element
/// through RenderTreeBuilder calls.
/// </summary>
[Route("/banco")]
public class BancoPage : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject]private BancoService BancoService { get; set; } = null!;

    /// <summary>
    /// Stays null until the first ObterAsync returns, and the table's Loading flag depends on that.
    /// Nothing in this class sets it back to null, so the loading indicator appears only on first
    /// load.
    /// </summary>
    private List<Banco> Bancos;

    /// <summary>
    /// The model for the add and edit form. An Id of 0 means a new record, and that choice sets the
    /// form title, whether Código can be edited, and the success message after saving.
    /// </summary>
    private FormBanco bancoAtual = new();
    /// <summary>
    /// Bound to the filter fields and read only when the filter form is submitted. LimparFiltros
    /// replaces it with a new instance instead of clearing its fields.
    /// </summary>
    private FiltroBanco filtro = new();
    /// <summary>
    /// False shows the filter and table, true shows only the form. AbrirFormularioNovo and Editar
    /// set it, and CancelarEdicao and a successful SalvarAsync clear it.
    /// </summary>
    private bool exibindoFormulario = false;

    // Layout da tela
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers must stay fixed and unique within each builder so Blazor's diff can
        // match frames between renders. Each nested lambda gets its own builder, which is why
        // numbering restarts at 0 inside it.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddAttribute(3, "ChildContent", Texto("Bancos"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // While the form shows, the table component leaves the render tree, so a new one is
        // created when the list view returns.
        if (!exibindoFormulario)
        {
            // The two branches use separate number ranges (10–29 and 40–43), so the diff never
            // treats the table and the form as the same frame.
            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderizarFiltro);
            builder.CloseComponent();

            builder.OpenComponent<MudTable<Banco>>(20);
            builder.AddComponentParameter(21, "Items", Bancos);
            builder.AddComponentParameter(22, "Hover", true);
            builder.AddComponentParameter(23, "Striped", true);
            // True only while Bancos is null, that is, before OnInitializedAsync's first load has
            // returned.
            builder.AddComponentParameter(24, "Loading", Bancos == null);
            builder.AddComponentParameter(25, "Elevation", 3);
            builder.AddComponentParameter(26, "HeaderContent", (RenderFragment)RenderizarCabecalho);
            // RenderFragment<Banco> receives the row item and returns a fragment. The lambda
            // reorders the arguments to match RenderizarLinha(builder, banco).
            builder.AddComponentParameter(27, "RowTemplate", (RenderFragment<Banco>)(banco => linha => RenderizarLinha(linha, banco)));
            builder.AddComponentParameter(28, "NoRecordsContent", (RenderFragment)(vazio =>
            {
                vazio.OpenComponent<MudText>(0);
                vazio.AddAttribute(1, "ChildContent", Texto("Nenhum banco encontrado."));
                vazio.CloseComponent();
            }));
            // The pager hides the rows-per-page selector, so the page size stays at the table's
            // default.
            builder.AddComponentParameter(29, "PagerContent", (RenderFragment)(paginador =>
            {
                paginador.OpenComponent<MudTablePager>(0);
                paginador.AddComponentParameter(1, "HideRowsPerPage", true);
                paginador.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudPaper>(40);
            builder.AddComponentParameter(41, "Class", "pa-6");
            builder.AddComponentParameter(42, "Elevation", 3);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)RenderizarFormulario);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The filter form has no validator and FiltroBanco has no validation attributes, so every
    /// submit reaches PesquisarAsync.
    /// </summary>
    private void RenderizarFiltro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-3");
        builder.AddAttribute(3, "ChildContent", Texto("Filtro de Consulta"));
        builder.CloseComponent();

        builder.OpenComponent<EditForm>(4);
        builder.AddComponentParameter(5, "Model", filtro);
        // Passing this as receiver makes Blazor re-render the page once the handler's task
        // finishes, so the new Bancos list appears without an explicit StateHasChanged.
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
        builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => corpo =>
        {
            corpo.OpenComponent<MudGrid>(0);
            corpo.AddAttribute(1, "ChildContent", (RenderFragment)(grade =>
            {
                grade.OpenComponent<MudItem>(0);
                grade.AddComponentParameter(1, "xs", 12);
                grade.AddComponentParameter(2, "md", 3);
                // The setter lambda writes typed text straight into filtro. Nothing is queried
                // until Consultar submits the form.
                grade.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                    CampoFiltro(item, "Código (Febraban)", filtro.Codigo, valor => filtro.Codigo = valor)));
                grade.CloseComponent();

                grade.OpenComponent<MudItem>(4);
                grade.AddComponentParameter(5, "xs", 12);
                grade.AddComponentParameter(6, "md", 9);
                grade.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                    CampoFiltro(item, "Nome do Banco", filtro.Nome, valor => filtro.Nome = valor)));
                grade.CloseComponent();
            }));
            corpo.CloseComponent();

            corpo.OpenElement(2, "div");
            corpo.AddAttribute(3, "class", "mt-4 d-flex gap-2");

            corpo.OpenComponent<MudButton>(4);
            corpo.AddComponentParameter(5, "ButtonType", ButtonType.Submit);
            corpo.AddComponentParameter(6, "Color", Color.Primary);
            corpo.AddComponentParameter(7, "Variant", Variant.Filled);
            corpo.AddAttribute(8, "ChildContent", Texto("Consultar"));
            corpo.CloseComponent();

            // This button has no ButtonType, so a click runs LimparFiltros without submitting the
            // form.
            corpo.OpenComponent<MudButton>(9);
            corpo.AddComponentParameter(10, "Color", Color.Secondary);
            corpo.AddComponentParameter(11, "Variant", Variant.Outlined);
            corpo.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
            corpo.AddAttribute(13, "ChildContent", Texto("Limpar"));
            corpo.CloseComponent();

            // Takes the free space in the flex row, pushing Novo Banco to the far end.
            corpo.OpenComponent<MudSpacer>(14);
            corpo.CloseComponent();

            // Sits inside the filter form but is not a submit button, so it opens a blank form
            // without running a search.
            corpo.OpenComponent<MudButton>(15);
            corpo.AddComponentParameter(16, "Color", Color.Success);
            corpo.AddComponentParameter(17, "Variant", Variant.Filled);
            corpo.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
            corpo.AddComponentParameter(19, "StartIcon", Icons.Material.Filled.Add);
            corpo.AddAttribute(20, "ChildContent", Texto("Novo Banco"));
            corpo.CloseComponent();

            corpo.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Passes the value one way and the setter as ValueChanged, which acts like a two-way binding.
    /// The value is read at render time, so after LimparFiltros the fields show the new, empty
    /// filter.
    /// </summary>
    private void CampoFiltro(RenderTreeBuilder builder, string rotulo, string valor, Action<string> alterar)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", rotulo);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Margin", Margin.Dense);
        builder.AddComponentParameter(4, "Value", valor);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    }

    /// <summary>
    /// The four header cells must stay in the same order and number as the four MudTd cells in
    /// RenderizarLinha.
    /// </summary>
    private void RenderizarCabecalho(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", Texto("Código"));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(2);
        builder.AddAttribute(3, "ChildContent", Texto("Nome"));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(4);
        builder.AddAttribute(5, "ChildContent", Texto("Status"));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(6);
        builder.AddComponentParameter(7, "Style", "width: 200px;");
        builder.AddAttribute(8, "ChildContent", Texto("Ações"));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each DataLabel names its column for MudTable's stacked small-screen layout.
    /// </summary>
    private void RenderizarLinha(RenderTreeBuilder builder, Banco context)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", "Código");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(celula =>
        {
            celula.OpenComponent<MudChip<string>>(0);
            celula.AddComponentParameter(1, "Color", (Color?)Color.Dark);
            celula.AddComponentParameter(2, "Size", (Size?)Size.Small);
            celula.AddAttribute(3, "ChildContent", Texto(context.Codigo));
            celula.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(3);
        builder.AddComponentParameter(4, "DataLabel", "Nome");
        builder.AddAttribute(5, "ChildContent", Texto(context.Nome));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(6);
        builder.AddComponentParameter(7, "DataLabel", "Status");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(celula =>
        {
            // The two branches use different sequence numbers, so a bank switching between Ativo
            // and Inativo is diffed as a replaced frame.
            if (context.Ativo)
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Success);
                // Marcacao inserts raw HTML, so only these constant strings are passed to it,
                // never bank data.
                celula.AddAttribute(2, "ChildContent", Marcacao("<strong>Ativo</strong>"));
                celula.CloseComponent();
            }
            else
            {
                celula.OpenComponent<MudText>(3);
                celula.AddComponentParameter(4, "Color", Color.Error);
                celula.AddAttribute(5, "ChildContent", Marcacao("<strong>Inativo</strong>"));
                celula.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(9);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(celula =>
        {
            celula.OpenComponent<MudButton>(0);
            celula.AddComponentParameter(1, "Color", Color.Warning);
            celula.AddComponentParameter(2, "Size", Size.Small);
            celula.AddComponentParameter(3, "Variant", Variant.Filled);
            // The lambda captures this row's Banco, so each row's button edits its own item.
            celula.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(context)));
            celula.AddComponentParameter(5, "Class", "mr-2");
            celula.AddAttribute(6, "ChildContent", Texto("Editar"));
            celula.CloseComponent();

            celula.OpenComponent<MudButton>(7);
            celula.AddComponentParameter(8, "Color", Color.Error);
            celula.AddComponentParameter(9, "Size", Size.Small);
            celula.AddComponentParameter(10, "Variant", Variant.Filled);
            // The handler returns a Task. The EventCallback awaits it and then re-renders, so the
            // list refreshed inside PrepararExclusaoAsync appears.
            celula.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(context)));
            celula.AddAttribute(12, "ChildContent", Texto("Excluir"));
            celula.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The DataAnnotationsValidator checks FormBanco's attributes, so SalvarAsync runs only when
    /// Código and Nome are filled in and within their lengths.
    /// </summary>
    private void RenderizarFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h5);
        builder.AddComponentParameter(2, "Class", "mb-4");
        // Id 0 gives "Novo Banco"; any other Id gives "Editar Banco".
        builder.AddAttribute(3, "ChildContent", Texto(bancoAtual.Id == 0 ? "Novo Banco" : "Editar Banco"));
        builder.CloseComponent();

        builder.OpenComponent<EditForm>(4);
        builder.AddComponentParameter(5, "Model", bancoAtual);
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
        builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => corpo =>
        {
            corpo.OpenComponent<DataAnnotationsValidator>(0);
            corpo.CloseComponent();

            corpo.OpenComponent<MudGrid>(1);
            corpo.AddAttribute(2, "ChildContent", (RenderFragment)(grade =>
            {
                grade.OpenComponent<MudItem>(0);
                grade.AddComponentParameter(1, "xs", 12);
                grade.AddComponentParameter(2, "md", 3);
                grade.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    // The For expression ties this field to bancoAtual.Codigo, so that property's
                    // validation messages appear under it.
                    item.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => bancoAtual.Codigo));
                    item.AddComponentParameter(2, "Label", "Código (Febraban)");
                    item.AddComponentParameter(3, "Variant", Variant.Outlined);
                    // Disabled when editing (Id not 0), so a bank's code can only be set at
                    // creation. MaxLength 5 matches the attribute on FormBanco.Codigo.
                    item.AddComponentParameter(4, "Disabled", bancoAtual.Id != 0);
                    item.AddComponentParameter(5, "MaxLength", 5);
                    item.AddComponentParameter(6, "Value", bancoAtual.Codigo);
                    item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => bancoAtual.Codigo = valor));
                    item.CloseComponent();

                    // The caption appears only in edit mode, explaining why the field is disabled.
                    if (bancoAtual.Id != 0)
                    {
                        item.OpenComponent<MudText>(8);
                        item.AddComponentParameter(9, "Typo", Typo.caption);
                        item.AddComponentParameter(10, "Color", Color.Default);
                        item.AddAttribute(11, "ChildContent", Texto("O código não pode ser alterado."));
                        item.CloseComponent();
                    }
                }));
                grade.CloseComponent();

                grade.OpenComponent<MudItem>(4);
                grade.AddComponentParameter(5, "xs", 12);
                grade.AddComponentParameter(6, "md", 9);
                grade.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => bancoAtual.Nome));
                    item.AddComponentParameter(2, "Label", "Nome do Banco (Ex: Banco do Brasil)");
                    item.AddComponentParameter(3, "Variant", Variant.Outlined);
                    // Matches the 150-character MaxLength attribute on FormBanco.Nome.
                    item.AddComponentParameter(4, "MaxLength", 150);
                    item.AddComponentParameter(5, "Value", bancoAtual.Nome);
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => bancoAtual.Nome = valor));
                    item.CloseComponent();
                }));
                grade.CloseComponent();

                grade.OpenComponent<MudItem>(8);
                grade.AddComponentParameter(9, "xs", 12);
                grade.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
                {
                    // A new record starts switched on, because FormBanco.Ativo defaults to true.
                    item.OpenComponent<MudSwitch<bool>>(0);
                    item.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => bancoAtual.Ativo));
                    item.AddComponentParameter(2, "Color", Color.Primary);
                    item.AddComponentParameter(3, "Label", "Ativo");
                    item.AddComponentParameter(4, "Value", bancoAtual.Ativo);
                    item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => bancoAtual.Ativo = valor));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
            }));
            corpo.CloseComponent();

            corpo.OpenElement(3, "div");
            corpo.AddAttribute(4, "class", "mt-6 d-flex gap-2");

            // Submitting runs the validator first, and SalvarAsync is called only if no errors
            // remain.
            corpo.OpenComponent<MudButton>(5);
            corpo.AddComponentParameter(6, "ButtonType", ButtonType.Submit);
            corpo.AddComponentParameter(7, "Color", Color.Primary);
            corpo.AddComponentParameter(8, "Variant", Variant.Filled);
            corpo.AddAttribute(9, "ChildContent", Texto("Salvar"));
            corpo.CloseComponent();

            // Only hides the form. The table rows were never touched, so the edits are simply
            // dropped and no reload is needed.
            corpo.OpenComponent<MudButton>(10);
            corpo.AddComponentParameter(11, "Color", Color.Default);
            corpo.AddComponentParameter(12, "Variant", Variant.Outlined);
            corpo.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
            corpo.AddAttribute(14, "ChildContent", Texto("Cancelar"));
            corpo.CloseComponent();

            corpo.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// AddContent writes a text node, so bank names and labels are HTML-encoded rather than parsed
    /// as markup.
    /// </summary>
    private static RenderFragment Texto(string texto) => builder => builder.AddContent(0, texto);

    /// <summary>
    /// AddMarkupContent inserts the string as raw HTML.
    /// </summary>
    private static RenderFragment Marcacao(string html) => builder => builder.AddMarkupContent(0, html);

    /// <summary>
    /// Fills Bancos once when the page starts. Until this returns, the table shows its loading
    /// state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }

    private async Task ObterAsync()
    {
        // Replaces the whole list. The table picks it up on the re-render that follows the calling
        // event or lifecycle method.
        Bancos = await BancoService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        Bancos = await BancoService.BuscarFiltradoAsync(filtro.Codigo, filtro.Nome, "Todos");
    }

    /// <summary>
    /// A new FiltroBanco empties both fields. The full list is then reloaded through ObterAsync
    /// rather than a filtered search with empty values.
    /// </summary>
    private async Task LimparFiltros()
    {
        filtro = new FiltroBanco();
        await ObterAsync();
    }

    // Trocas de tela e edição
    private void AbrirFormularioNovo()
    {
        // A fresh model has Id 0, empty Código and Nome, and Ativo true, which puts the form in
        // add mode.
        bancoAtual = new FormBanco();
        exibindoFormulario = true;
    }

    /// <summary>
    /// Copying into a new FormBanco keeps the table's Banco unchanged if the user cancels.
    /// </summary>
    private void Editar(Banco bancoSelecionado)
    {
        // Clona as propriedades para o formulário
        bancoAtual = new FormBanco
        {
            Id = bancoSelecionado.Id,
            Codigo = bancoSelecionado.Codigo,
            Nome = bancoSelecionado.Nome,
            Ativo = bancoSelecionado.Ativo
        };
        // The form replaces the table on the next render, which the button's EventCallback
        // triggers.
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }

    // Salvar
    private async Task SalvarAsync()
    {
        // O Id == 0 identifica que é um novo registro
        bool isNovoRegistro = bancoAtual.Id == 0;

        // Id is passed through unchanged, so a new record reaches the service with Id 0.
        var comando = new SalvarBancoCommand(
            bancoAtual.Id, 
            bancoAtual.Codigo, 
            bancoAtual.Nome, 
            bancoAtual.Ativo);

        // If this call throws, the remaining steps are skipped: the form stays open and no success
        // message appears.
        await BancoService.SalvarAsync(comando);

        // The form is hidden before the reload, so the next render shows the table with the
        // updated list.
        exibindoFormulario = false;
        await ObterAsync();

        // Dispara a notificação de sucesso
        Snackbar.Add(isNovoRegistro
            ? "Banco cadastrado com sucesso!"
            : "Banco editado com sucesso!",Severity.Success);
    }

    // Excluir
    private async Task PrepararExclusaoAsync(Banco bancoSelecionado)
    {
        // The relationship check runs before any confirmation, so a linked bank only ever gets the
        // information box.
        if (await BancoService.PossuiRelacionamentosAsync(bancoSelecionado.Id))
        {
            // The message is cast to MarkupString and rendered as HTML, so CodigoNome is
            // HTML-encoded before it is inserted.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)($"O banco <strong>{WebUtility.HtmlEncode(bancoSelecionado.CodigoNome)}</strong> não pode ser excluído pois existem contas bancárias ou cartões de crédito vinculados a ele." +
                "<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>"),
            yesText: "Entendi");

            return; // Interrompe aqui se tiver dados vinculados
        }

        // Se não tem relacionamentos, solicita a confirmação normalmente
        bool? result = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente o banco {bancoSelecionado.CodigoNome}?\nEsta ação não poderá ser desfeita.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // result is a nullable bool. Only an explicit true deletes; false or null leaves the bank
        // in place.
        if (result == true)
        {
            // After removal, the list is reloaded from the service instead of dropping the row
            // locally.
            await BancoService.RemoverAsync(bancoSelecionado.Id);
            await ObterAsync();
            Snackbar.Add("Banco excluído com sucesso!", Severity.Success);
        }
    }

    // Classe auxiliar para mapear o formulário da tela
    public class FormBanco
    {
        /// <summary>
        /// Zero for a bank not yet saved. Editar copies the stored Id, and SalvarAsync uses zero to
        /// pick the success message.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Required fails on an empty string as well as on null, so the string.Empty default does
        /// not pass validation.
        /// </summary>
        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(5, ErrorMessage = "O campo Código deve ter no máximo 5 caracteres.")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        public string Nome { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to true, so new banks start active unless the switch is turned off.
        /// </summary>
        public bool Ativo { get; set; } = true;
    }

    /// <summary>
    /// Carries the filter values, which are passed as they are to BuscarFiltradoAsync. Empty
    /// strings are the cleared state.
    /// </summary>
    public class FiltroBanco
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
    }
}
