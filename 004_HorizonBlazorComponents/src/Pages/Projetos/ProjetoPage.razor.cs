/*
 * Implements the project management page: it lists, filters, creates, edits and deletes projects,
 * building its MudBlazor interface by hand with RenderTreeBuilder calls instead of Razor markup.
 * The private field visaoAtual decides whether BuildRenderTree draws the query view (filter panel
 * plus table) or the registration form. Data enters through ProjetoService into Projetos, which
 * the table reads. The form edits projetoAtual, a working copy that SalvarAsync turns into a
 * SalvarProjetoCommand before saving and reloading the list. Every handler is wrapped in an
 * EventCallback whose receiver is this component, so ComponentBase re-renders after each handler
 * and its field changes appear without explicit StateHasChanged calls.
 */
using System.Globalization;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos;

[Route("/projeto")]
public class ProjetoPage : ComponentBase
{
    /// <summary>
    /// The null! initializers only silence nullable warnings; the renderer assigns injected
    /// properties before any lifecycle method runs, so all three are set by the time
    /// OnInitializedAsync uses ProjetoService.
    /// </summary>
    [Inject] private  IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private ProjetoService ProjetoService { get; set; } = null!;

    /// <summary>
    /// The two screens the page can show; only one is rendered at a time.
    /// </summary>
    private enum VisaoAtiva { Consulta, Cadastro }
    /// <summary>
    /// Starts in the query view, so the first render shows the filter panel and the table.
    /// </summary>
    private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

    /// <summary>
    /// Null means the first load has not finished; the table shows its loading state until then.
    /// Each load or search replaces the whole list rather than changing it in place.
    /// </summary>
    private List<Horizon.Domain.Entities.Projetos.Projeto>? Projetos;
    /// <summary>
    /// Model of the registration form. AbrirFormularioNovo and Editar always assign a new instance,
    /// so form edits never reach the row objects held in Projetos. An Id of zero marks a record
    /// that has not been saved.
    /// </summary>
    private Horizon.Domain.Entities.Projetos.Projeto projetoAtual = new();

    /// <summary>
    /// Holds the filter inputs between renders; LimparFiltros resets them by replacing this
    /// instance.
    /// </summary>
    private FiltroProjeto filtro = new();
    public class FiltroProjeto
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string Status { get; set; } = "Todos";
    }

    /// <summary>
    /// Wraps a plain string in a RenderFragment for ChildContent parameters; AddContent writes it
    /// as text, so the string is HTML-encoded and not parsed as markup.
    /// </summary>
    private static RenderFragment Texto(string texto) => b => b.AddContent(0, texto);

    /// <summary>
    /// Draws the page title and a divider, then only the branch for the active view. Switching
    /// views removes the other view's components, and they are rebuilt from the fields when that
    /// view comes back.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", Texto("Gestão de Projetos"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // A change of visaoAtual made by a handler takes effect on the re-render that follows it.
        if (visaoAtual == VisaoAtiva.Consulta)
        {
            RenderizarConsulta(builder);
        }
        else if (visaoAtual == VisaoAtiva.Cadastro)
        {
            RenderizarCadastro(builder);
        }
    }

    /// <summary>
    /// Builds the query view: a paper panel with the heading and the "Novo Projeto" button, a
    /// three-column filter grid, the search and clear buttons, and then the project table.
    /// </summary>
    private void RenderizarConsulta(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(0, "div");
            paper.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");
            paper.OpenComponent<MudText>(2);
            paper.AddComponentParameter(3, "Typo", Typo.h6);
            paper.AddComponentParameter(4, "Color", Color.Primary);
            paper.AddComponentParameter(5, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(0, "<strong>Filtro de Consulta</strong>")));
            paper.CloseComponent();
            paper.OpenComponent<MudButton>(6);
            paper.AddComponentParameter(7, "Color", Color.Success);
            paper.AddComponentParameter(8, "Variant", Variant.Filled);
            // AbrirFormularioNovo waits for the next code from the service before it switches to
            // the form.
            paper.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
            paper.AddComponentParameter(10, "StartIcon", Icons.Material.Filled.Add);
            paper.AddComponentParameter(11, "ChildContent", Texto("Novo Projeto"));
            paper.CloseComponent();
            paper.CloseElement();

            paper.OpenComponent<MudGrid>(12);
            paper.AddComponentParameter(13, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 12);
                grid.AddComponentParameter(2, "md", 2);
                grid.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "Label", "Código");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    item.AddComponentParameter(4, "Placeholder", "Ex: 001");
                    // Value plus ValueChanged is the manual form of two-way binding: the field
                    // shows filtro.Codigo and the callback writes the typed value back. The value
                    // only changes filtro; no search runs until "Consultar" is clicked.
                    item.AddComponentParameter(5, "Value", filtro.Codigo);
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { filtro.Codigo = v; }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(4);
                grid.AddComponentParameter(5, "xs", 12);
                grid.AddComponentParameter(6, "md", 8);
                grid.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "Label", "Nome do Projeto");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    item.AddComponentParameter(4, "Placeholder", "Digite o nome...");
                    // Same binding pattern as the code field, for the name filter.
                    item.AddComponentParameter(5, "Value", filtro.Nome);
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { filtro.Nome = v; }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(8);
                grid.AddComponentParameter(9, "xs", 12);
                grid.AddComponentParameter(10, "md", 2);
                grid.AddComponentParameter(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSelect<string>>(0);
                    item.AddComponentParameter(1, "Label", "Status");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    // The select shows filtro.Status, so the value held there must equal one of
                    // the three item values below for an option to appear selected.
                    item.AddComponentParameter(4, "Value", filtro.Status);
                    item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { filtro.Status = v; }));
                    item.AddComponentParameter(6, "ChildContent", (RenderFragment)(opcoes =>
                    {
                        // These three strings are the only status values the select can produce,
                        // and they reach BuscarFiltradoAsync exactly as written.
                        opcoes.OpenComponent<MudSelectItem<string>>(0);
                        opcoes.AddComponentParameter(1, "Value", "Todos");
                        opcoes.AddComponentParameter(2, "ChildContent", Texto("Todos"));
                        opcoes.CloseComponent();

                        opcoes.OpenComponent<MudSelectItem<string>>(3);
                        opcoes.AddComponentParameter(4, "Value", "Ativos");
                        opcoes.AddComponentParameter(5, "ChildContent", Texto("Ativos"));
                        opcoes.CloseComponent();

                        opcoes.OpenComponent<MudSelectItem<string>>(6);
                        opcoes.AddComponentParameter(7, "Value", "Inativos");
                        opcoes.AddComponentParameter(8, "ChildContent", Texto("Inativos"));
                        opcoes.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();

            paper.OpenElement(14, "div");
            paper.AddAttribute(15, "class", "mt-4 d-flex gap-2");
            paper.OpenComponent<MudButton>(16);
            paper.AddComponentParameter(17, "Color", Color.Primary);
            paper.AddComponentParameter(18, "Variant", Variant.Filled);
            // Runs the filtered query with the current filtro values.
            paper.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
            paper.AddComponentParameter(20, "ChildContent", Texto("Consultar"));
            paper.CloseComponent();
            paper.OpenComponent<MudButton>(21);
            paper.AddComponentParameter(22, "Color", Color.Secondary);
            paper.AddComponentParameter(23, "Variant", Variant.Outlined);
            // Resets every filter and reloads the full, unfiltered list.
            paper.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
            paper.AddComponentParameter(25, "ChildContent", Texto("Limpar Tudo"));
            paper.CloseComponent();
            paper.CloseElement();
        }));
        builder.CloseComponent();

        // The table reads Projetos directly. A new list from a load or search replaces the rows on
        // the next render, and paging happens over the rows already in memory.
        builder.OpenComponent<MudTable<Horizon.Domain.Entities.Projetos.Projeto>>(4);
        builder.AddComponentParameter(5, "Items", Projetos);
        builder.AddComponentParameter(6, "Hover", true);
        builder.AddComponentParameter(7, "Striped", true);
        builder.AddComponentParameter(8, "Elevation", 3);
        // True only before the first load finishes. Once a list has been assigned, an empty result
        // shows NoRecordsContent instead of the loading bar.
        builder.AddComponentParameter(9, "Loading", Projetos == null);
        // Seven header cells, in the same order as the seven cells each row builds in RowTemplate;
        // the last one is given a fixed width for the action buttons.
        builder.AddComponentParameter(10, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            cabecalho.OpenComponent<MudTh>(0);
            cabecalho.AddComponentParameter(1, "ChildContent", Texto("Código"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(2);
            cabecalho.AddComponentParameter(3, "ChildContent", Texto("Nome"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(4);
            cabecalho.AddComponentParameter(5, "ChildContent", Texto("Início"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(6);
            cabecalho.AddComponentParameter(7, "ChildContent", Texto("Término"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(8);
            cabecalho.AddComponentParameter(9, "ChildContent", Texto("Valor Estimado"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(10);
            cabecalho.AddComponentParameter(11, "ChildContent", Texto("Status"));
            cabecalho.CloseComponent();
            cabecalho.OpenComponent<MudTh>(12);
            cabecalho.AddComponentParameter(13, "Style", "width:180px;");
            cabecalho.AddComponentParameter(14, "ChildContent", Texto("Ações"));
            cabecalho.CloseComponent();
        }));
        // RowTemplate is a RenderFragment of Projeto: the outer lambda receives the row's entity
        // and returns the fragment that draws it. Each row's button closures capture their own
        // projeto, so Editar and Excluir act on that row.
        builder.AddComponentParameter(11, "RowTemplate", (RenderFragment<Horizon.Domain.Entities.Projetos.Projeto>)(projeto => linha =>
        {
            linha.OpenComponent<MudTd>(0);
            linha.AddComponentParameter(1, "DataLabel", "Código");
            linha.AddComponentParameter(2, "ChildContent", Texto(projeto.Codigo));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(3);
            linha.AddComponentParameter(4, "DataLabel", "Nome");
            linha.AddComponentParameter(5, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenElement(0, "strong");
                celula.AddContent(1, projeto.Nome);
                celula.CloseElement();
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(6);
            linha.AddComponentParameter(7, "DataLabel", "Início");
            // The custom format gives a zero-padded day, zero-padded month and four-digit year. In
            // .NET format strings the slash is the current culture's date separator, so the output
            // follows the thread culture, unlike the currency cell, which pins pt-BR. A null date
            // shows "-".
            linha.AddComponentParameter(8, "ChildContent", Texto(projeto.DataInicio?.ToString("dd/MM/yyyy") ?? "-"));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(9);
            linha.AddComponentParameter(10, "DataLabel", "Término");
            linha.AddComponentParameter(11, "ChildContent", Texto(projeto.DataTermino?.ToString("dd/MM/yyyy") ?? "-"));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(12);
            linha.AddComponentParameter(13, "DataLabel", "Valor Estimado");
            linha.AddComponentParameter(14, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Success);
                celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(valor =>
                {
                    valor.OpenElement(0, "strong");
                    // "C2" with pt-BR gives the Brazilian currency symbol, dot thousands
                    // separators and a comma before two decimals, so 1234.5 renders as R$
                    // 1.234,50. A new CultureInfo is created for each row on every render.
                    valor.AddContent(1, projeto.ValorEstimado.ToString("C2", new CultureInfo("pt-BR")));
                    valor.CloseElement();
                }));
                celula.CloseComponent();
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(15);
            linha.AddComponentParameter(16, "DataLabel", "Status");
            linha.AddComponentParameter(17, "ChildContent", (RenderFragment)(celula =>
            {
                // The two branches use different sequence numbers, so the renderer treats the
                // active and inactive chips as different components.
                if (projeto.Ativo)
                {
                    celula.OpenComponent<MudChip<string>>(0);
                    celula.AddComponentParameter(1, "Color", (Color?)Color.Success);
                    celula.AddComponentParameter(2, "Size", (Size?)Size.Small);
                    celula.AddComponentParameter(3, "ChildContent", Texto("Ativo"));
                    celula.CloseComponent();
                }
                else
                {
                    celula.OpenComponent<MudChip<string>>(4);
                    celula.AddComponentParameter(5, "Color", (Color?)Color.Error);
                    celula.AddComponentParameter(6, "Size", (Size?)Size.Small);
                    celula.AddComponentParameter(7, "ChildContent", Texto("Inativo"));
                    celula.CloseComponent();
                }
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(18);
            linha.AddComponentParameter(19, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudButton>(0);
                celula.AddComponentParameter(1, "Color", Color.Warning);
                celula.AddComponentParameter(2, "Size", Size.Small);
                celula.AddComponentParameter(3, "Variant", Variant.Filled);
                // The handler receives the row's entity; Editar copies it before the form can
                // change anything.
                celula.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(projeto)));
                celula.AddComponentParameter(5, "Class", "mr-1");
                celula.AddComponentParameter(6, "ChildContent", Texto("Editar"));
                celula.CloseComponent();

                celula.OpenComponent<MudIconButton>(7);
                celula.AddComponentParameter(8, "Icon", Icons.Material.Filled.Delete);
                celula.AddComponentParameter(9, "Color", Color.Error);
                celula.AddComponentParameter(10, "Size", Size.Small);
                // Deletion starts with a check for linked records and a confirmation, not an
                // immediate removal.
                celula.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(projeto)));
                celula.CloseComponent();
            }));
            linha.CloseComponent();
        }));
        // Shown when Items is an empty list and Loading is false, which means after a load or
        // search that returned nothing.
        builder.AddComponentParameter(12, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "ChildContent", Texto("Nenhum projeto encontrado."));
            vazio.CloseComponent();
        }));
        builder.AddComponentParameter(13, "PagerContent", (RenderFragment)(paginacao =>
        {
            // The rows-per-page selector is hidden, so the table keeps MudTable's default page
            // size.
            paginacao.OpenComponent<MudTablePager>(0);
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the registration form for projetoAtual. The title, the validation and the save path
    /// all read that same instance, so it must be assigned before visaoAtual is set to Cadastro.
    /// </summary>
    private void RenderizarCadastro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Typo", Typo.h5);
            paper.AddComponentParameter(2, "Class", "mb-4");
            // The title relies on the same Id == 0 rule that SalvarAsync uses to choose its
            // success message.
            paper.AddComponentParameter(3, "ChildContent", Texto(projetoAtual.Id == 0 ? "Novo Projeto" : "Editar Projeto"));
            paper.CloseComponent();

            // EditForm wraps projetoAtual in an EditContext. Clicking the submit button first
            // validates, and SalvarAsync runs only through OnValidSubmit, so it runs only when
            // validation passes.
            paper.OpenComponent<EditForm>(4);
            paper.AddComponentParameter(5, "Model", projetoAtual);
            paper.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            // The form content is a RenderFragment of EditContext; the context argument comes from
            // EditForm for each render.
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(contexto => formulario =>
            {
                // Adds data-annotation validation of the model to the EditContext. Without it,
                // OnValidSubmit would fire without checking any attributes on Projeto.
                formulario.OpenComponent<DataAnnotationsValidator>(0);
                formulario.CloseComponent();

                formulario.OpenComponent<MudCard>(1);
                formulario.AddComponentParameter(2, "Class", "mb-4");
                formulario.AddComponentParameter(3, "Elevation", 1);
                formulario.AddComponentParameter(4, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(0);
                    card.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(cabecalho =>
                    {
                        cabecalho.OpenComponent<MudText>(0);
                        cabecalho.AddComponentParameter(1, "Typo", Typo.subtitle1);
                        cabecalho.AddComponentParameter(2, "Color", Color.Primary);
                        cabecalho.AddComponentParameter(3, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(0, "<strong>Dados do Projeto</strong>")));
                        cabecalho.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(2);
                    card.AddComponentParameter(3, "ChildContent", (RenderFragment)(conteudo =>
                    {
                        conteudo.OpenComponent<MudGrid>(0);
                        conteudo.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
                        {
                            grid.OpenComponent<MudItem>(0);
                            grid.AddComponentParameter(1, "xs", 12);
                            grid.AddComponentParameter(2, "md", 3);
                            grid.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudTextField<string>>(0);
                                item.AddComponentParameter(1, "Label", "Código");
                                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                                // The code cannot be typed. New projects get it from
                                // GerarProximoCodigoAsync, and edits keep the value copied in
                                // Editar.
                                item.AddComponentParameter(3, "ReadOnly", true);
                                item.AddComponentParameter(4, "Value", projetoAtual.Codigo);
                                item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { projetoAtual.Codigo = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(4);
                            grid.AddComponentParameter(5, "xs", 12);
                            grid.AddComponentParameter(6, "md", 9);
                            grid.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudTextField<string>>(0);
                                item.AddComponentParameter(1, "Label", "Nome do Projeto");
                                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                                item.AddComponentParameter(3, "Placeholder", "Ex: Expansão da Matriz");
                                // Limits input in the browser to 250 characters; it does not
                                // replace any validation on the model.
                                item.AddComponentParameter(4, "MaxLength", 250);
                                item.AddComponentParameter(5, "Value", projetoAtual.Nome);
                                item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { projetoAtual.Nome = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(8);
                            grid.AddComponentParameter(9, "xs", 12);
                            grid.AddComponentParameter(10, "md", 4);
                            grid.AddComponentParameter(11, "ChildContent", (RenderFragment)(item =>
                            {
                                // The picker binds a nullable DateTime. Clearing it stores null,
                                // which the table later shows as "-".
                                item.OpenComponent<MudDatePicker>(0);
                                item.AddComponentParameter(1, "Label", "Data de Início");
                                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                                item.AddComponentParameter(3, "DateFormat", "dd/MM/yyyy");
                                item.AddComponentParameter(4, "Date", projetoAtual.DataInicio);
                                item.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, v => { projetoAtual.DataInicio = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(12);
                            grid.AddComponentParameter(13, "xs", 12);
                            grid.AddComponentParameter(14, "md", 4);
                            grid.AddComponentParameter(15, "ChildContent", (RenderFragment)(item =>
                            {
                                // Same binding as the start date; no check that the end date comes
                                // after the start date is made here.
                                item.OpenComponent<MudDatePicker>(0);
                                item.AddComponentParameter(1, "Label", "Data de Término");
                                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                                item.AddComponentParameter(3, "DateFormat", "dd/MM/yyyy");
                                item.AddComponentParameter(4, "Date", projetoAtual.DataTermino);
                                item.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, v => { projetoAtual.DataTermino = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(16);
                            grid.AddComponentParameter(17, "xs", 12);
                            grid.AddComponentParameter(18, "md", 4);
                            grid.AddComponentParameter(19, "ChildContent", (RenderFragment)(item =>
                            {
                                // The arrows change the value by one cent (0.01); the value is
                                // stored as a decimal, so no floating-point rounding is added.
                                item.OpenComponent<MudNumericField<decimal>>(0);
                                item.AddComponentParameter(1, "Label", "Valor Estimado");
                                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                                item.AddComponentParameter(3, "Step", 0.01m);
                                item.AddComponentParameter(4, "Style", "font-weight: bold; color: var(--mud-palette-success);");
                                item.AddComponentParameter(5, "Value", projetoAtual.ValorEstimado);
                                item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, v => { projetoAtual.ValorEstimado = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(20);
                            grid.AddComponentParameter(21, "xs", 12);
                            grid.AddComponentParameter(22, "ChildContent", (RenderFragment)(item =>
                            {
                                // New projects open with this switch on, because
                                // AbrirFormularioNovo sets Ativo to true.
                                item.OpenComponent<MudSwitch<bool>>(0);
                                item.AddComponentParameter(1, "Label", "Projeto Ativo");
                                item.AddComponentParameter(2, "Color", Color.Success);
                                item.AddComponentParameter(3, "Value", projetoAtual.Ativo);
                                item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => { projetoAtual.Ativo = v; }));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        conteudo.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                formulario.CloseComponent();

                formulario.OpenElement(5, "div");
                formulario.AddAttribute(6, "class", "d-flex gap-2");
                formulario.OpenComponent<MudButton>(7);
                // Submit type makes this button trigger EditForm validation and then
                // OnValidSubmit.
                formulario.AddComponentParameter(8, "ButtonType", ButtonType.Submit);
                formulario.AddComponentParameter(9, "Color", Color.Primary);
                formulario.AddComponentParameter(10, "Variant", Variant.Filled);
                formulario.AddComponentParameter(11, "Size", Size.Large);
                formulario.AddComponentParameter(12, "ChildContent", Texto("Salvar"));
                formulario.CloseComponent();
                // MudButton's default type is a plain button, so Cancelar does not submit the
                // form; it only returns to the query view.
                formulario.OpenComponent<MudButton>(13);
                formulario.AddComponentParameter(14, "Color", Color.Default);
                formulario.AddComponentParameter(15, "Variant", Variant.Outlined);
                formulario.AddComponentParameter(16, "Size", Size.Large);
                formulario.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                formulario.AddComponentParameter(18, "ChildContent", Texto("Cancelar"));
                formulario.CloseComponent();
                formulario.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Loads the full list at startup. While the call is pending, the first render shows the table
    /// in its loading state because Projetos is still null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }

    /// <summary>
    /// Fetches every project and ignores filtro. After a save, delete or clear, the table shows the
    /// full list even if filter fields still hold values.
    /// </summary>
    private async Task ObterAsync()
    {
        Projetos = await ProjetoService.ObterAsync();
    }

    /// <summary>
    /// Replaces Projetos with the filtered result. The previous rows stay on screen until the call
    /// completes, and if it throws, Projetos keeps its old value.
    /// </summary>
    private async Task PesquisarAsync()
    {
        Projetos = await ProjetoService.BuscarFiltradoAsync(filtro.Codigo, filtro.Nome, filtro.Status);
    }

    private async Task LimparFiltros()
    {
        filtro = new FiltroProjeto();
        await ObterAsync();
    }

    /// <summary>
    /// Prepares a new project: the code comes from the service, the start is today, the end is six
    /// months later and the project is active. AddMonths clamps to the last day of the target
    /// month, so a start on the 31st ends on the 30th when the sixth month has 30 days. If the code
    /// request throws, the view stays in Consulta.
    /// </summary>
    private async Task AbrirFormularioNovo()
    {
        // Id is not assigned here; the form title and SalvarAsync both read Id == 0 as a new
        // record.
        projetoAtual = new Horizon.Domain.Entities.Projetos.Projeto
        {
            Codigo = await ProjetoService.GerarProximoCodigoAsync(),
            DataInicio = DateTime.Today,
            DataTermino = DateTime.Today.AddMonths(6),
            Ativo = true,
        };
        visaoAtual = VisaoAtiva.Cadastro;
    }

    /// <summary>
    /// Copies the listed scalar fields of the selected row into a fresh instance. Typing in the
    /// form then leaves the row in Projetos untouched, so cancelling needs no undo.
    /// </summary>
    private void Editar(Horizon.Domain.Entities.Projetos.Projeto projetoSelecionado)
    {
        projetoAtual = new Horizon.Domain.Entities.Projetos.Projeto
        {
            Id            = projetoSelecionado.Id,
            Codigo        = projetoSelecionado.Codigo,
            Nome          = projetoSelecionado.Nome,
            DataInicio    = projetoSelecionado.DataInicio,
            DataTermino   = projetoSelecionado.DataTermino,
            ValorEstimado = projetoSelecionado.ValorEstimado,
            Ativo         = projetoSelecionado.Ativo,
        };
        // Switches to the form; its title reads "Editar Projeto" whenever the copied Id is not
        // zero.
        visaoAtual = VisaoAtiva.Cadastro;
    }

    /// <summary>
    /// Returns to the table without saving or reloading. projetoAtual keeps its edits until the
    /// next AbrirFormularioNovo or Editar replaces it.
    /// </summary>
    private void CancelarEdicao()
    {
        visaoAtual = VisaoAtiva.Consulta;
    }

    /// <summary>
    /// Called only from OnValidSubmit. It maps the form model to commands, saves, returns to the
    /// table, reloads and reports the outcome. If the service throws, none of the later steps run
    /// and the form stays open with its values.
    /// </summary>
    private async Task SalvarAsync()
    {
        // Read before the save so the success message matches the state at submit time.
        bool isNovoRegistro = projetoAtual.Id == 0;

        // Converts each task on projetoAtual into a SalvarTarefaProjetoCommand field by field. A
        // null UnidadeMedidaId becomes 0, and ToList materializes the commands before the project
        // command is built.
        var tarefasCommand = projetoAtual.Tarefas.Select(t =>
            new SalvarTarefaProjetoCommand(
                Id:           t.Id,
                ProjetoId:    t.ProjetoId,
                Mascara:      t.Mascara,
                Tipo:         t.Tipo,
                Descricao:    t.Descricao,
                UnidadeMedidaId: t.UnidadeMedidaId ?? 0,
                Quantidade:   t.Quantidade,
                ValorUnitario:t.ValorUnitario,
                ValorTotal:   t.ValorTotal
            )
        ).ToList();

        // Carries projetoAtual's fields and the mapped tasks; an Id of zero reaches the service
        // unchanged for a new project.
        var projetoCommand = new SalvarProjetoCommand(
            Id:            projetoAtual.Id,
            Codigo:        projetoAtual.Codigo,
            Nome:          projetoAtual.Nome,
            DataInicio:    projetoAtual.DataInicio,
            DataTermino:   projetoAtual.DataTermino,
            ValorEstimado: projetoAtual.ValorEstimado,
            Ativo:         projetoAtual.Ativo,
            Tarefas:       tarefasCommand
        );

        // The command is the only thing passed to the service; projetoAtual itself is not sent.
        await ProjetoService.SalvarAsync(projetoCommand);

        // The view switches before the reload, so the table is mounted and the next render shows
        // the refreshed list.
        visaoAtual = VisaoAtiva.Consulta;
        await ObterAsync();

        // The message depends on the flag captured before the save, not on projetoAtual
        // afterwards.
        Snackbar.Add(isNovoRegistro
            ? "Projeto cadastrado com sucesso!"
            : "Projeto editado com sucesso!", Severity.Success);
    }

    /// <summary>
    /// Checks for linked records first and blocks deletion when any exist. Otherwise it asks for
    /// confirmation, removes the project, reports success and reloads.
    /// </summary>
    private async Task PrepararExclusaoAsync(Horizon.Domain.Entities.Projetos.Projeto projetoSelecionado)
    {
        bool possuiVinculos = await ProjetoService.PossuiRelacionamentosAsync(projetoSelecionado.Id);

        if (possuiVinculos)
        {
            // The blocking dialog has only an acknowledge button, and the method returns right
            // after it closes, so nothing is removed.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                $"O projeto '{projetoSelecionado.Nome}' não pode ser excluído pois possui planejamentos ou registos vinculados a ele.\n\nDica: Considere inativar o cadastro em vez de excluí-lo.",
                yesText: "Entendi");
            return;
        }

        // ShowMessageBoxAsync returns a nullable bool: true for the yes button and null when the
        // dialog is cancelled or closed.
        var confirma = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente o projeto '{projetoSelecionado.Nome}'?",
            yesText: "Sim, Excluir",
            cancelText: "Cancelar");

        // Comparing to true treats both null and false as "do not delete".
        if (confirma == true)
        {
            // The row's own entity is passed to the service, not a copy.
            await ProjetoService.RemoverAsync(projetoSelecionado);
            Snackbar.Add("Projeto excluído com sucesso!", Severity.Success);
            // Reloads the full list so the deleted row disappears; like the other reloads, this
            // ignores the current filter.
            await ObterAsync();
        }
    }
}
