/*
 * Renders a cost-center maintenance page whose render tree is built by hand. The page switches
 * between a list view (filter panel plus results table) and an edit form. exibindoFormulario picks
 * the view. CentroCustos holds the rows shown and is null until the first load. centroCustoAtual
 * is the form's model and filtro is the search model. Each button handler calls
 * CentroCustoService, updates these fields and relies on its EventCallback, created with this as
 * receiver, to re-render the page afterwards. Saving and deleting both reload the full list
 * through ObterAsync, so an earlier filter stops applying to the table even though its fields keep
 * their text.
 */
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net;

namespace Horizon.Blazor.Components.Pages.Essenciais;

/// <summary>
/// A user in either of the two comma-separated roles may open the page, which is reached at
/// /centrocusto.
/// </summary>
[Authorize(Roles = "Essenciais.CentroCusto,Administrador")]
[Route("/centrocusto")]
public class CentroCustoPage : ComponentBase
{
    /// <summary>
    /// Null means the first fetch has not finished, which puts the table into its loading state.
    /// Every fetch replaces the whole list rather than editing it.
    /// </summary>
    private List<CentroCusto>? CentroCustos;

    /// <summary>
    /// The three services are set by dependency injection before any lifecycle method runs; the
    /// null! initializers only silence nullable warnings.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = null!;

    /// <summary>
    /// Working copy bound to the edit form. It is replaced, never refilled, when the form opens,
    /// and an Id of 0 marks a record that does not exist yet.
    /// </summary>
    private FormCentroCusto centroCustoAtual = new();
    /// <summary>
    /// Search values typed in the filter panel; read only when a search runs.
    /// </summary>
    private FiltroCentroCusto filtro = new();
    /// <summary>
    /// False shows filter and table, true shows only the form; the form's submit and cancel paths
    /// set it back to false.
    /// </summary>
    private bool exibindoFormulario = false;

    /// <summary>
    /// Sequence numbers are fixed literals so the diff can match frames between renders. Each
    /// nested RenderFragment lambda gets its own builder, so numbering restarts at 0 inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Centros de Custo")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // The two branches use different sequence numbers (6 and 7 versus 8), so switching views
        // replaces the content instead of patching one view into the other.
        if (!exibindoFormulario)
        {
            builder.AddContent(6, new RenderFragment(RenderizarFiltro));
            builder.AddContent(7, new RenderFragment(RenderizarTabela));
        }
        else
        {
            builder.AddContent(8, new RenderFragment(RenderizarFormulario));
        }
    }

    private void RenderizarFiltro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(0);
            papel.AddComponentParameter(1, "Typo", Typo.h6);
            papel.AddComponentParameter(2, "Class", "mb-3");
            papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Filtro de Consulta")));
            papel.CloseComponent();

            // The filter EditForm holds no validator, so nothing can add validation messages and
            // OnValidSubmit runs PesquisarAsync on every submit.
            papel.OpenComponent<EditForm>(4);
            papel.AddComponentParameter(5, "Model", filtro);
            papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
            papel.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<MudGrid>(0);
                form.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(0);
                    grid.AddComponentParameter(1, "xs", 12);
                    grid.AddComponentParameter(2, "md", 3);
                    grid.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(0);
                        item.AddComponentParameter(1, "Label", "Código (Ex: 001)");
                        item.AddComponentParameter(2, "Variant", Variant.Outlined);
                        item.AddComponentParameter(3, "Margin", Margin.Dense);
                        // Value plus ValueChanged is manual two-way binding: the callback writes
                        // into filtro, and because its receiver is this the page re-renders with
                        // the new text.
                        item.AddComponentParameter(4, "Value", filtro.Codigo);
                        item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Codigo = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(4);
                    grid.AddComponentParameter(5, "xs", 12);
                    grid.AddComponentParameter(6, "md", 9);
                    grid.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(0);
                        item.AddComponentParameter(1, "Label", "Nome do Centro de Custo");
                        item.AddComponentParameter(2, "Variant", Variant.Outlined);
                        item.AddComponentParameter(3, "Margin", Margin.Dense);
                        item.AddComponentParameter(4, "Value", filtro.Nome);
                        item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Nome = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(2, "div");
                form.AddAttribute(3, "class", "mt-4 d-flex gap-2");

                // Only this button submits the form. The other two rely on MudButton's default
                // button type and run their own OnClick handlers without triggering a search.
                form.OpenComponent<MudButton>(4);
                form.AddComponentParameter(5, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(6, "Color", Color.Primary);
                form.AddComponentParameter(7, "Variant", Variant.Filled);
                form.AddComponentParameter(8, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Consultar")));
                form.CloseComponent();

                form.OpenComponent<MudButton>(9);
                form.AddComponentParameter(10, "Color", Color.Secondary);
                form.AddComponentParameter(11, "Variant", Variant.Outlined);
                form.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                form.AddComponentParameter(13, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Limpar")));
                form.CloseComponent();

                // The spacer takes up the free width of the flex row, pushing the next button to
                // the far end.
                form.OpenComponent<MudSpacer>(14);
                form.CloseComponent();

                form.OpenComponent<MudButton>(15);
                form.AddComponentParameter(16, "Color", Color.Success);
                form.AddComponentParameter(17, "Variant", Variant.Filled);
                form.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
                // MudBlazor takes icons as SVG markup in a string.
                form.AddComponentParameter(19, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                form.AddComponentParameter(20, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Novo Centro de Custo")));
                form.CloseComponent();

                form.CloseElement();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderizarTabela(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<CentroCusto>>(0);
        // Items points at the current list object; a new fetch assigns a new list, and the next
        // render hands that to the table.
        builder.AddComponentParameter(1, "Items", CentroCustos);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Striped", true);
        builder.AddComponentParameter(4, "Loading", CentroCustos == null);
        builder.AddComponentParameter(5, "Elevation", 3);
        builder.AddComponentParameter(6, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            cabecalho.OpenComponent<MudTh>(0);
            cabecalho.AddComponentParameter(1, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Código")));
            cabecalho.CloseComponent();

            cabecalho.OpenComponent<MudTh>(2);
            cabecalho.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nome")));
            cabecalho.CloseComponent();

            cabecalho.OpenComponent<MudTh>(4);
            cabecalho.AddComponentParameter(5, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Status")));
            cabecalho.CloseComponent();

            cabecalho.OpenComponent<MudTh>(6);
            cabecalho.AddComponentParameter(7, "Style", "width: 200px;");
            cabecalho.AddComponentParameter(8, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Ações")));
            cabecalho.CloseComponent();
        }));
        // The row template runs once per item. Each row's click lambdas capture that row's centro,
        // so Editar and Excluir act on the record shown in the same row.
        builder.AddComponentParameter(7, "RowTemplate", (RenderFragment<CentroCusto>)(centro => linha =>
        {
            linha.OpenComponent<MudTd>(0);
            // DataLabel is the caption MudTable shows beside the cell value when it stacks cells
            // on narrow screens.
            linha.AddComponentParameter(1, "DataLabel", "Código");
            linha.AddComponentParameter(2, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudChip<string>>(0);
                celula.AddComponentParameter(1, "Color", (Color?)Color.Dark);
                celula.AddComponentParameter(2, "Size", (Size?)Size.Small);
                celula.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, centro.Codigo)));
                celula.CloseComponent();
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(3);
            linha.AddComponentParameter(4, "DataLabel", "Nome");
            linha.AddComponentParameter(5, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, centro.Nome)));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(6);
            linha.AddComponentParameter(7, "DataLabel", "Status");
            linha.AddComponentParameter(8, "ChildContent", (RenderFragment)(celula =>
            {
                // The branches use different sequence numbers (0 and 3), so a status change swaps
                // the element rather than updating it in place.
                if (centro.Ativo)
                {
                    celula.OpenComponent<MudText>(0);
                    celula.AddComponentParameter(1, "Color", Color.Success);
                    // AddMarkupContent renders the string as HTML; only fixed text is passed here,
                    // never record data.
                    celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<strong>Ativo</strong>")));
                    celula.CloseComponent();
                }
                else
                {
                    celula.OpenComponent<MudText>(3);
                    celula.AddComponentParameter(4, "Color", Color.Error);
                    celula.AddComponentParameter(5, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, "<strong>Inativo</strong>")));
                    celula.CloseComponent();
                }
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(9);
            linha.AddComponentParameter(10, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudButton>(0);
                celula.AddComponentParameter(1, "Color", Color.Warning);
                celula.AddComponentParameter(2, "Size", Size.Small);
                celula.AddComponentParameter(3, "Variant", Variant.Filled);
                celula.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(centro)));
                celula.AddComponentParameter(5, "Class", "mr-2");
                celula.AddComponentParameter(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Editar")));
                celula.CloseComponent();

                celula.OpenComponent<MudButton>(7);
                celula.AddComponentParameter(8, "Color", Color.Error);
                celula.AddComponentParameter(9, "Size", Size.Small);
                celula.AddComponentParameter(10, "Variant", Variant.Filled);
                celula.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(centro)));
                celula.AddComponentParameter(12, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Excluir")));
                celula.CloseComponent();
            }));
            linha.CloseComponent();
        }));
        // Shown instead of rows when Items is an empty list; while it is null the Loading flag
        // applies.
        builder.AddComponentParameter(8, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhum centro de custo encontrado.")));
            vazio.CloseComponent();
        }));
        builder.AddComponentParameter(9, "PagerContent", (RenderFragment)(paginacao =>
        {
            paginacao.OpenComponent<MudTablePager>(0);
            // Only page navigation is shown; the user cannot change the page size.
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderizarFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(0);
            papel.AddComponentParameter(1, "Typo", Typo.h5);
            papel.AddComponentParameter(2, "Class", "mb-4");
            papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto =>
                texto.AddContent(0, centroCustoAtual.Id == 0 ? "Novo Centro de Custo" : "Editar Centro de Custo")));
            papel.CloseComponent();

            papel.OpenComponent<EditForm>(4);
            papel.AddComponentParameter(5, "Model", centroCustoAtual);
            // SalvarAsync runs only after the DataAnnotationsValidator below finds no errors, so
            // the service never receives an empty name or a code over 3 characters from this form.
            papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            papel.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Validates centroCustoAtual against the attributes declared on FormCentroCusto,
                // both on submit and as fields change.
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();

                form.OpenComponent<MudGrid>(1);
                form.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(0);
                    grid.AddComponentParameter(1, "xs", 12);
                    grid.AddComponentParameter(2, "md", 3);
                    grid.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(0);
                        // For ties the field to the model property so its validation message
                        // appears under this input.
                        item.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => centroCustoAtual.Codigo));
                        item.AddComponentParameter(2, "Label", "Código");
                        item.AddComponentParameter(3, "Variant", Variant.Outlined);
                        // The user cannot type a code. It comes from GerarProximoCodigoAsync for a
                        // new record or from the existing record when editing, yet the Required
                        // and MaxLength rules still apply to it on submit.
                        item.AddComponentParameter(4, "ReadOnly", true);
                        item.AddComponentParameter(5, "Value", centroCustoAtual.Codigo);
                        item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => centroCustoAtual.Codigo = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(4);
                    grid.AddComponentParameter(5, "xs", 12);
                    grid.AddComponentParameter(6, "md", 9);
                    grid.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(0);
                        item.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => centroCustoAtual.Nome));
                        item.AddComponentParameter(2, "Label", "Nome do Centro de Custo (Ex: Despesas Administrativas)");
                        item.AddComponentParameter(3, "Variant", Variant.Outlined);
                        // The input caps typing at 150 characters, matching the MaxLength
                        // attribute on Nome, so that message is normally never reached by typing.
                        item.AddComponentParameter(4, "MaxLength", 150);
                        item.AddComponentParameter(5, "Value", centroCustoAtual.Nome);
                        item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => centroCustoAtual.Nome = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(8);
                    grid.AddComponentParameter(9, "xs", 12);
                    grid.AddComponentParameter(10, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(0);
                        // The expression is typed string? because Observacoes is the one optional
                        // text property.
                        item.AddComponentParameter(1, "For", (Expression<Func<string?>>)(() => centroCustoAtual.Observacoes));
                        item.AddComponentParameter(2, "Label", "Observações");
                        item.AddComponentParameter(3, "Variant", Variant.Outlined);
                        item.AddComponentParameter(4, "Lines", 3);
                        item.AddComponentParameter(5, "Value", centroCustoAtual.Observacoes);
                        item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => centroCustoAtual.Observacoes = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(11);
                    grid.AddComponentParameter(12, "xs", 12);
                    grid.AddComponentParameter(13, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSwitch<bool>>(0);
                        item.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => centroCustoAtual.Ativo));
                        item.AddComponentParameter(2, "Color", Color.Primary);
                        item.AddComponentParameter(3, "Label", "Ativo");
                        item.AddComponentParameter(4, "Value", centroCustoAtual.Ativo);
                        item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => centroCustoAtual.Ativo = valor));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "mt-6 d-flex gap-2");

                form.OpenComponent<MudButton>(5);
                form.AddComponentParameter(6, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(7, "Color", Color.Primary);
                form.AddComponentParameter(8, "Variant", Variant.Filled);
                form.AddComponentParameter(9, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Salvar")));
                form.CloseComponent();

                form.OpenComponent<MudButton>(10);
                form.AddComponentParameter(11, "Color", Color.Default);
                form.AddComponentParameter(12, "Variant", Variant.Outlined);
                // Cancel only hides the form. Editar works on a copy, so the table row keeps its
                // old values and the abandoned copy is discarded the next time the form opens.
                form.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                form.AddComponentParameter(14, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Cancelar")));
                form.CloseComponent();

                form.CloseElement();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Until this load completes, CentroCustos stays null and the table shows its loading
    /// indicator.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }

    private async Task ObterAsync()
    {
        // Loads every cost center without any filter; also used after clear, save and delete.
        CentroCustos = await CentroCustoService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        CentroCustos = await CentroCustoService.BuscarFiltradoAsync(
            filtro.Codigo,
            filtro.Nome,
            "Todos" 
        );
    }

    private async Task LimparFiltros()
    {
        // A new instance clears both fields. The EditForm then receives a different Model object
        // on the next render.
        filtro = new FiltroCentroCusto();
        // Reloads the unfiltered list rather than searching with empty values.
        await ObterAsync(); 
    }

    private async Task AbrirFormularioNovo()
    {
        centroCustoAtual = new FormCentroCusto();
        // The code is fetched before the form is shown. If the call throws, exibindoFormulario
        // stays false and the list remains visible.
        centroCustoAtual.Codigo = await CentroCustoService.GerarProximoCodigoAsync(string.Empty);
        exibindoFormulario = true;
    }

    private void Editar(CentroCusto centroSelecionado)
    {
        // Copying the selected row into a new form object keeps the table's item untouched until a
        // save succeeds and the list is reloaded.
        centroCustoAtual = new FormCentroCusto
        {
            Id = centroSelecionado.Id,
            Codigo = centroSelecionado.Codigo,
            Nome = centroSelecionado.Nome,
            Observacoes = centroSelecionado.Observacoes,
            Ativo = centroSelecionado.Ativo
        };

        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // Taken before saving and used only to pick the success message: Id 0 gives "cadastrado",
        // any other Id gives "editado".
        bool isNovoRegistro = centroCustoAtual.Id == 0;

        // The command is built from the form values as they are at submit, after validation has
        // passed.
        var command = new SalvarCentroCustoCommand(
            centroCustoAtual.Id,
            centroCustoAtual.Codigo,
            centroCustoAtual.Nome,
            centroCustoAtual.Ativo,
            centroCustoAtual.Observacoes
        );

        // If this call throws, none of the later steps run, so the form stays open with the user's
        // input and no message appears.
        await CentroCustoService.SalvarAsync(command);

        // Hidden before the reload, so the next render shows the refreshed table.
        exibindoFormulario = false;

        // Reloads the unfiltered list so the saved record appears with its stored values.
        await ObterAsync();

        Snackbar.Add(isNovoRegistro
            ? "Centro de custo cadastrado com sucesso!"
            : "Centro de custo editado com sucesso!", Severity.Success);
    }

    private async Task PrepararExclusaoAsync(CentroCusto centroSelecionado)
    {
        // Checked before any confirmation, so a cost center with related records never reaches the
        // delete call from this page.
        bool contemPagar = await CentroCustoService.PossuiRelacionamentosAsync(centroSelecionado.Id);

        if (contemPagar)
        {
            // The text is passed as MarkupString so the bold and line-break tags render.
            // CodigoNome is HTML-encoded because it is record data placed inside that markup.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)($"O centro de custo <strong>{WebUtility.HtmlEncode(centroSelecionado.CodigoNome)}</strong> não pode ser excluído pois possui lançamentos financeiros associados." +
                $"<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>"),
                yesText: "Entendi"
            );
            // Ends here after the user closes the notice; no confirmation or deletion follows.
            return;
        }

        // This message is a plain string, so Blazor encodes it as text and CodigoNome needs no
        // escaping here.
        var confirmado = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente o centro de custo {centroSelecionado.CodigoNome}?\nEsta ação não poderá ser desfeita.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // The result is a nullable bool that can be null when the box is dismissed, so comparing
        // with true treats both null and false as "do not delete".
        if (confirmado == true)
        {
            // Delete, then reload, then notify: the snackbar appears only after both awaited calls
            // finish without throwing.
            await CentroCustoService.RemoverAsync(centroSelecionado.Id);
            await ObterAsync();
            Snackbar.Add("Centro de custo excluído com sucesso!", Severity.Success);
        }
    }

    /// <summary>
    /// Form model separate from the CentroCusto entity; its data annotations drive the form's
    /// validation, and Id 0 marks a new record.
    /// </summary>
    public class FormCentroCusto
    {
        public int Id { get; set; }

        /// <summary>
        /// Required rejects an empty code; MaxLength allows at most 3 characters, for example
        /// "001".
        /// </summary>
        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(3, ErrorMessage = "O campo Código deve ter no máximo 3 caracteres.")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        public string Nome { get; set; } = string.Empty;
        /// <summary>
        /// Carries no validation attributes, so it may be left null or empty.
        /// </summary>
        public string? Observacoes { get; set; }

        /// <summary>
        /// Defaults to true, so a record created through AbrirFormularioNovo starts active unless
        /// the switch is turned off.
        /// </summary>
        public bool Ativo { get; set; } = true;
    }

    /// <summary>
    /// Search model for the filter panel; both values start empty and are passed to
    /// BuscarFiltradoAsync as typed.
    /// </summary>
    public class FiltroCentroCusto
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
    }
}
