/*
 * Builds a two-step Blazor page, written directly against the render tree, for editing a project's
 * work breakdown structure (EAP). On load it fetches the active projects and the measurement
 * units. Picking a project stores it in projetoSelecionado, which switches the page from the
 * project list to a header, a task form and a task grid. The form edits tarefaAtual, a detached
 * copy whose Id of 0 marks a new task. Every save or delete goes through TarefaProjetoService and
 * then reloads the task list and the project's estimated value. Small static helpers build the
 * text, card-title and table-cell fragments reused throughout.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Blazor.Components.Pages.Projetos;

/// <summary>
/// The page answers at /estruturaeap and implements BuildRenderTree by hand instead of through
/// Razor markup, so every sequence number below is chosen manually.
/// </summary>
[Route("/estruturaeap")]
public class EstruturaProjetoPage : ComponentBase
{
    /// <summary>
    /// The five injected services are set by the framework before OnInitializedAsync runs, which is
    /// why null! is enough to silence the nullable warning.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private UnidadeMedidaService UnidadeMedidaService { get; set; } = null!;
    [Inject] private TarefaProjetoService TarefaService { get; set; } = null!;
    [Inject] private ProjetoService ProjetoService { get; set; } = null!;

    /// <summary>
    /// Shared by every currency cell so amounts render in Brazilian format regardless of server
    /// culture, e.g. 1234.5m with "C2" becomes R$ 1.234,50.
    /// </summary>
    private static readonly CultureInfo CulturaBr = new CultureInfo("pt-BR");

    /// <summary>
    /// Stays null until OnInitializedAsync finishes; the project table reads that null as its
    /// Loading flag.
    /// </summary>
    private List<Projeto>? listaProjetos;
    /// <summary>
    /// Null means the selection step is shown; non-null means the EAP editor is shown.
    /// BuildRenderTree branches on this alone.
    /// </summary>
    private Projeto? projetoSelecionado;

    /// <summary>
    /// Holds the tasks of projetoSelecionado as returned by the service; it is cleared when the
    /// user goes back to the project list.
    /// </summary>
    private List<TarefaProjeto>? listaTarefas;
    /// <summary>
    /// Fills the unit dropdown of analytic tasks; loaded once and never refreshed while the page
    /// lives.
    /// </summary>
    private List<UnidadeMedida>? listaUnidades;
    
    // Variável para controlar se estamos criando nova ou editando uma tarefa da grade
    private TarefaProjeto tarefaAtual = new TarefaProjeto();

    /// <summary>
    /// The two loads run one after the other; the first render can happen before both finish, so
    /// the render code tolerates null lists.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Empty code and name filters plus the "Ativos" status ask the service for every active
        // project.
        listaProjetos = await ProjetoService.BuscarFiltradoAsync("", "", "Ativos");
        listaUnidades = await UnidadeMedidaService.ObterTodosAsync();
    }

    /// <summary>
    /// Called from a project row's button with that row's Projeto object, so projetoSelecionado is
    /// the same instance held in listaProjetos.
    /// </summary>
    private async Task SelecionarProjetoAsync(Projeto proj)
    {
        // Must be assigned before the reload, because RecarregarEAPAsync returns immediately while
        // projetoSelecionado is null.
        projetoSelecionado = proj;
        // Loads the tasks and refreshes the project's estimated value before the form is reset.
        await RecarregarEAPAsync();
        
        // Inicia a tela de criação de tarefa já amarrada a este projeto
        tarefaAtual = new TarefaProjeto { ProjetoId = proj.Id, Tipo = "Sintética" };
    }

    /// <summary>
    /// tarefaAtual is left as it is here; the next SelecionarProjetoAsync replaces it with a fresh
    /// task for the newly chosen project.
    /// </summary>
    private void VoltarParaSelecao()
    {
        projetoSelecionado = null;
        listaTarefas = null;
    }

    /// <summary>
    /// Refreshes both the task grid and the total shown in the header; it is called after every
    /// selection, save and delete.
    /// </summary>
    private async Task RecarregarEAPAsync()
    {
        if (projetoSelecionado is null) return;
        
        // Replaces the whole list reference, so the grid re-renders from the service's current
        // data rather than from local edits.
        listaTarefas = await TarefaService.ObterPorProjetoAsync(projetoSelecionado.Id);
        
        // Atualiza o custo do projeto para refletir o total da EAP na tela superior
        var projAtualizado = (await ProjetoService.BuscarFiltradoAsync(projetoSelecionado.Codigo, "", "Todos")).FirstOrDefault();
        if (projAtualizado != null)
        {
            // Writes onto the shared Projeto instance, so the selection table also shows the new
            // value after going back with "Trocar Projeto".
            projetoSelecionado.ValorEstimado = projAtualizado.ValorEstimado;
        }
    }

    /// <summary>
    /// Passed to MudTable as RowStyleFunc; the int row index is required by that delegate shape but
    /// does not affect the style.
    /// </summary>
    private string EstiloLinhaEAP(TarefaProjeto tar, int index)
    {
        // Tarefas Sintéticas ganham fundo cinza claro
        return tar.Tipo == "Sintética" ? "background-color: var(--mud-palette-background-grey); font-weight: bold;" : "";
    }

    /// <summary>
    /// Copies field by field, so typing in the form does not change the row object shown in the
    /// grid until a save reloads the list. The UnidadeMedida navigation is not copied; the form
    /// only needs UnidadeMedidaId.
    /// </summary>
    private void EditarTarefa(TarefaProjeto tar)
    {
        // Clona o objeto para não alterar a tabela até salvar
        tarefaAtual = new TarefaProjeto
        {
            Id = tar.Id,
            ProjetoId = tar.ProjetoId,
            Mascara = tar.Mascara,
            Tipo = tar.Tipo,
            Descricao = tar.Descricao,
            UnidadeMedidaId = tar.UnidadeMedidaId,
            Quantidade = tar.Quantidade,
            ValorUnitario = tar.ValorUnitario,
            ValorTotal = tar.ValorTotal
        };
    }

    /// <summary>
    /// Also used right after a successful save to empty the form; with no selected project it
    /// leaves tarefaAtual unchanged.
    /// </summary>
    private void CancelarEdicaoTarefa()
    {
        // Retorna para o estado de "Nova Tarefa"
        if (projetoSelecionado != null)
        {
            // Id defaults to 0 here, which flips the card title back to "Nova Tarefa" and hides
            // the cancel button.
            tarefaAtual = new TarefaProjeto { 
                ProjetoId = projetoSelecionado.Id, 
                Tipo = "Sintética" 
            };
        }
    }

    /// <summary>
    /// Runs only through the EditForm's OnValidSubmit, so data-annotation validation of tarefaAtual
    /// has already passed before this check.
    /// </summary>
    private async Task SalvarTarefaAsync()
    {
        // Regra: Tarefa Analítica sem unidade de medida barra
        if (tarefaAtual.Tipo == "Analítica" && (tarefaAtual.UnidadeMedidaId is null || tarefaAtual.UnidadeMedidaId == 0))
        {
            // The form stays filled and nothing is sent, so the user can pick a unit and submit
            // again.
            Snackbar.Add("Tarefas analíticas exigem uma unidade de medida.", Severity.Error);
            return;
        }

        // Both a new task (Id 0) and an edited one go through the same command; telling them apart
        // is left to the service.
        var comando = new Horizon.Application.DTOs.Projetos.SalvarTarefaProjetoCommand(
            tarefaAtual.Id,
            tarefaAtual.ProjetoId,
            tarefaAtual.Mascara,
            tarefaAtual.Tipo,
            tarefaAtual.Descricao,
            tarefaAtual.UnidadeMedidaId ?? 0,
            tarefaAtual.Quantidade,
            tarefaAtual.ValorUnitario,
            tarefaAtual.ValorTotal
        );

        // Fields hidden for synthetic tasks (quantity, unit price) still travel with whatever
        // values tarefaAtual holds, and a missing unit becomes 0 here. ValorTotal is sent as
        // stored on tarefaAtual; the form never edits it.
        await TarefaService.SalvarAsync(comando);
        // Reloading before resetting the form lets the grid and header show totals the service
        // recalculated after the save.
        await RecarregarEAPAsync();
        // If SalvarAsync throws, execution never reaches this reset or the success message.
        CancelarEdicaoTarefa(); // Limpa o formulário
        Snackbar.Add("Tarefa salva e EAP recalculada!", Severity.Success);
    }

    /// <summary>
    /// Receives the row object from the grid, not the form copy, so a task can be deleted while a
    /// different one is being edited.
    /// </summary>
    private async Task ExcluirTarefaAsync(TarefaProjeto tar)
    {
        // ShowMessageBoxAsync yields true for the yes button, and false or null for cancelling or
        // closing the dialog.
        bool? confirmado = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir a tarefa '{tar.Mascara} - {tar.Descricao}'?",
            yesText: "Sim, Excluir", cancelText: "Cancelar");

        // Comparing with true is needed because the result is a nullable bool; only an explicit
        // confirmation removes the task.
        if (confirmado == true)
        {
            // After removal the list and project total are reloaded, but tarefaAtual is not reset,
            // so a form still editing the deleted task keeps its values.
            await TarefaService.RemoverAsync(tar);
            await RecarregarEAPAsync();
            Snackbar.Add("Tarefa excluída!", Severity.Success);
        }
    }

    /// <summary>
    /// The title and divider always render; everything after them depends on whether a project has
    /// been chosen.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 8 are fixed per call site so the diffing algorithm can match
        // frames between renders, even across the early return.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddAttribute(3, "ChildContent", Texto("Estrutura Analítica do Projeto (EAP)"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // Without a selected project only the selection card is emitted and the method returns
        // before the header and editor.
        if (projetoSelecionado is null)
        {
            // The method group matches RenderFragment's signature, so the cast turns it into a
            // fragment the framework calls with its own builder.
            builder.AddContent(6, (RenderFragment)RenderizarSelecaoProjeto);
            return;
        }

        builder.AddContent(7, (RenderFragment)RenderizarCabecalhoProjeto);
        builder.AddContent(8, (RenderFragment)RenderizarEAP);
    }

    // Passo 1: lista de projetos ativos para escolha
    private void RenderizarSelecaoProjeto(RenderTreeBuilder builder)
    {
        // Each nested lambda receives its own builder, which is why sequence numbers restart at 0
        // inside every ChildContent.
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 3);
        builder.AddComponentParameter(2, "Class", "mb-6");
        builder.AddComponentParameter(3, "Style", "border: 1px solid var(--mud-palette-info);");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(0);
            card.AddComponentParameter(1, "Style", "background-color: var(--mud-palette-info); color: white;");
            // The title passes through TituloCartao as raw markup, so the strong tags render as
            // HTML rather than as literal text.
            card.AddAttribute(2, "CardHeaderContent", TituloCartao("<strong>1. Selecione um Projeto Ativo</strong>"));
            card.CloseComponent();

            card.OpenComponent<MudCardContent>(3);
            card.AddComponentParameter(4, "Class", "pa-0");
            card.AddAttribute(5, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<MudTable<Projeto>>(0);
                conteudo.AddComponentParameter(1, "Items", listaProjetos);
                conteudo.AddComponentParameter(2, "Hover", true);
                conteudo.AddComponentParameter(3, "Dense", true);
                conteudo.AddComponentParameter(4, "Elevation", 0);
                // Shows MudTable's loading indicator while OnInitializedAsync has not yet filled
                // the list.
                conteudo.AddComponentParameter(5, "Loading", listaProjetos == null);
                conteudo.AddAttribute(6, "HeaderContent", (RenderFragment)(cab =>
                {
                    cab.AddContent(0, CelulaCabecalho("Código"));
                    cab.AddContent(1, CelulaCabecalho("Projeto"));
                    cab.AddContent(2, CelulaCabecalho("Valor Estimado", "text-align: right;"));
                    cab.AddContent(3, CelulaCabecalho("Ação", "width: 150px;"));
                }));
                // RenderFragment<Projeto> is curried: MudTable calls it with a project and gets
                // back the fragment that draws that project's row.
                conteudo.AddAttribute(7, "RowTemplate", (RenderFragment<Projeto>)(proj => linha =>
                {
                    linha.AddContent(0, Celula("Código", null, td =>
                    {
                        td.OpenElement(0, "strong");
                        td.AddContent(1, proj.Codigo);
                        td.CloseElement();
                    }));
                    linha.AddContent(1, Celula("Projeto", null, Texto(proj.Nome)));
                    linha.AddContent(2, Celula("Valor Estimado", "text-align: right;", td =>
                    {
                        td.OpenComponent<MudText>(0);
                        td.AddComponentParameter(1, "Color", Color.Success);
                        td.AddAttribute(2, "ChildContent", (RenderFragment)(t =>
                        {
                            t.OpenElement(0, "strong");
                            // Uses CulturaBr explicitly so the value shows as reais with comma
                            // decimals, e.g. 15000m becomes R$ 15.000,00.
                            t.AddContent(1, proj.ValorEstimado.ToString("C2", CulturaBr));
                            t.CloseElement();
                        }));
                        td.CloseComponent();
                    }));
                    linha.AddContent(3, Celula(null, null, td =>
                    {
                        td.OpenComponent<MudButton>(0);
                        td.AddComponentParameter(1, "Color", Color.Primary);
                        td.AddComponentParameter(2, "Variant", Variant.Filled);
                        td.AddComponentParameter(3, "Size", Size.Small);
                        // The lambda captures this row's proj; creating the callback against this
                        // makes the component re-render after the async selection finishes.
                        td.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelecionarProjetoAsync(proj)));
                        td.AddAttribute(5, "ChildContent", Texto("Montar EAP"));
                        td.CloseComponent();
                    }));
                }));
                // Shown when the loaded list is empty, for example when no project has the active
                // status.
                conteudo.AddAttribute(8, "NoRecordsContent", (RenderFragment)(vazio =>
                {
                    vazio.OpenComponent<MudText>(0);
                    vazio.AddComponentParameter(1, "Class", "pa-4");
                    vazio.AddComponentParameter(2, "Color", Color.Error);
                    vazio.AddAttribute(3, "ChildContent", Texto("Nenhum projeto ativo encontrado."));
                    vazio.CloseComponent();
                }));
                conteudo.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    // Faixa superior com o projeto escolhido e o total orçado
    private void RenderizarCabecalhoProjeto(RenderTreeBuilder builder)
    {
        // Only reached from BuildRenderTree after the null check, so the forgiving operator holds;
        // the local keeps the nested lambdas from re-reading the field.
        var projeto = projetoSelecionado!;

        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 mb-6 d-flex justify-content-between align-items-center");
        builder.AddComponentParameter(2, "Elevation", 2);
        builder.AddComponentParameter(3, "Style", "background-color: var(--mud-palette-background-grey);");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenElement(0, "div");

            papel.OpenComponent<MudText>(1);
            papel.AddComponentParameter(2, "Typo", Typo.h5);
            papel.AddAttribute(3, "ChildContent", (RenderFragment)(t =>
            {
                // Markup is used so the label renders bold while code and name are added as
                // escaped text.
                t.AddMarkupContent(0, "<strong>Projeto:</strong> ");
                t.AddContent(1, projeto.Codigo);
                t.AddContent(2, " - ");
                t.AddContent(3, projeto.Nome);
            }));
            papel.CloseComponent();

            papel.OpenComponent<MudText>(4);
            papel.AddComponentParameter(5, "Typo", Typo.subtitle1);
            papel.AddComponentParameter(6, "Color", Color.Success);
            papel.AddAttribute(7, "ChildContent", (RenderFragment)(t =>
            {
                t.OpenElement(0, "strong");
                t.AddContent(1, "Valor Orçado Total: ");
                // Reflects the value copied in by RecarregarEAPAsync, so it changes after each
                // save or delete without leaving the page.
                t.AddContent(2, projeto.ValorEstimado.ToString("C2", CulturaBr));
                t.CloseElement();
            }));
            papel.CloseComponent();

            papel.CloseElement();

            papel.OpenComponent<MudButton>(8);
            papel.AddComponentParameter(9, "Variant", Variant.Outlined);
            papel.AddComponentParameter(10, "Color", Color.Dark);
            // Back to step one; the selection card re-renders from listaProjetos, which is not
            // fetched again.
            papel.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarParaSelecao));
            papel.AddAttribute(12, "ChildContent", Texto("Trocar Projeto"));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    // Passo 2: formulário da tarefa à esquerda e grade da EAP à direita
    private void RenderizarEAP(RenderTreeBuilder builder)
    {
        // The 12-column grid gives the form 4 columns and the task table 8 on medium screens; on
        // extra-small screens each takes all 12 and they stack.
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grade =>
        {
            grade.OpenComponent<MudItem>(0);
            grade.AddComponentParameter(1, "xs", 12);
            grade.AddComponentParameter(2, "md", 4);
            grade.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCard>(0);
                item.AddComponentParameter(1, "Elevation", 3);
                // Sticky positioning keeps the form in view while a long task grid scrolls.
                item.AddComponentParameter(2, "Style", "border: 1px solid var(--mud-palette-primary); position: sticky; top: 20px;");
                item.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(0);
                    card.AddComponentParameter(1, "Style", "background-color: var(--mud-palette-primary); color: white;");
                    // Id 0 means a task not yet saved, so the header reads "Nova Tarefa"; any
                    // other Id means a copy made by EditarTarefa.
                    card.AddAttribute(2, "CardHeaderContent", TituloCartao(tarefaAtual.Id == 0 ? "<strong>Nova Tarefa</strong>" : "<strong>Editar Tarefa</strong>"));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(3);
                    card.AddAttribute(4, "ChildContent", (RenderFragment)RenderizarFormularioTarefa);
                    card.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grade.CloseComponent();

            grade.OpenComponent<MudItem>(4);
            grade.AddComponentParameter(5, "xs", 12);
            grade.AddComponentParameter(6, "md", 8);
            grade.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCard>(0);
                item.AddComponentParameter(1, "Elevation", 3);
                item.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(0);
                    card.AddComponentParameter(1, "Style", "background-color: var(--mud-palette-secondary); color: white;");
                    card.AddAttribute(2, "CardHeaderContent", TituloCartao("<strong>Estrutura do Projeto</strong>"));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(3);
                    card.AddComponentParameter(4, "Class", "pa-0");
                    card.AddAttribute(5, "ChildContent", (RenderFragment)RenderizarTabelaTarefas);
                    card.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grade.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Binds the EditForm to the current tarefaAtual, so replacing that field in EditarTarefa or
    /// CancelarEdicaoTarefa hands the form a new model on the next render.
    /// </summary>
    private void RenderizarFormularioTarefa(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", tarefaAtual);
        // OnValidSubmit fires only once validation of the model passes; the submit button below
        // triggers it.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarTarefaAsync));
        // The EditContext passed to ChildContent is ignored; the fields read and write tarefaAtual
        // directly.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(_ => RenderizarCamposTarefa));
        builder.CloseComponent();
    }

    /// <summary>
    /// Fields use explicit Value/ValueChanged pairs instead of binding syntax; each handler writes
    /// straight into tarefaAtual and the EventCallback re-renders the page.
    /// </summary>
    private void RenderizarCamposTarefa(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(0);
        form.CloseComponent();

        form.OpenComponent<MudTextField<string>>(1);
        form.AddComponentParameter(2, "Label", "Máscara (Ex: 1.1.1)");
        form.AddComponentParameter(3, "Variant", Variant.Outlined);
        form.AddComponentParameter(4, "Margin", Margin.Dense);
        form.AddComponentParameter(5, "Class", "mb-4");
        form.AddComponentParameter(6, "Value", tarefaAtual.Mascara);
        form.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => tarefaAtual.Mascara = valor));
        form.CloseComponent();

        form.OpenComponent<MudSelect<string>>(8);
        form.AddComponentParameter(9, "Label", "Tipo de Tarefa");
        form.AddComponentParameter(10, "Variant", Variant.Outlined);
        form.AddComponentParameter(11, "Margin", Margin.Dense);
        form.AddComponentParameter(12, "Class", "mb-4");
        form.AddComponentParameter(13, "HelperText", "Sintéticas somam automaticamente as filhas.");
        form.AddComponentParameter(14, "Value", tarefaAtual.Tipo);
        // Switching the type re-renders the form, which makes the analytic-only fields appear or
        // disappear below.
        form.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => tarefaAtual.Tipo = valor));
        form.AddAttribute(16, "ChildContent", (RenderFragment)(opcoes =>
        {
            opcoes.OpenComponent<MudSelectItem<string>>(0);
            opcoes.AddComponentParameter(1, "Value", "Sintética");
            opcoes.AddAttribute(2, "ChildContent", Texto("Sintética (Agrupadora)"));
            opcoes.CloseComponent();

            opcoes.OpenComponent<MudSelectItem<string>>(3);
            opcoes.AddComponentParameter(4, "Value", "Analítica");
            opcoes.AddAttribute(5, "ChildContent", Texto("Analítica (Executável)"));
            opcoes.CloseComponent();
        }));
        form.CloseComponent();

        form.OpenComponent<MudTextField<string>>(17);
        form.AddComponentParameter(18, "Label", "Descrição");
        form.AddComponentParameter(19, "Variant", Variant.Outlined);
        form.AddComponentParameter(20, "Margin", Margin.Dense);
        form.AddComponentParameter(21, "Class", "mb-4");
        form.AddComponentParameter(22, "Value", tarefaAtual.Descricao);
        form.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => tarefaAtual.Descricao = valor));
        form.CloseComponent();

        // Campos de quantidade e preço só existem para tarefas analíticas
        if (tarefaAtual.Tipo == "Analítica")
        {
            form.OpenComponent<MudSelect<int?>>(24);
            form.AddComponentParameter(25, "Label", "Unidade de Medida");
            form.AddComponentParameter(26, "Variant", Variant.Outlined);
            form.AddComponentParameter(27, "Margin", Margin.Dense);
            form.AddComponentParameter(28, "Class", "mb-4");
            form.AddComponentParameter(29, "Value", tarefaAtual.UnidadeMedidaId);
            form.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<int?>(this, valor => tarefaAtual.UnidadeMedidaId = valor));
            form.AddAttribute(31, "ChildContent", (RenderFragment)(opcoes =>
            {
                opcoes.OpenComponent<MudSelectItem<int?>>(0);
                // A null option lets the user clear the unit, which SalvarTarefaAsync then rejects
                // for analytic tasks.
                opcoes.AddComponentParameter(1, "Value", (int?)null);
                opcoes.AddAttribute(2, "ChildContent", Texto("-- Selecione --"));
                opcoes.CloseComponent();

                if (listaUnidades != null)
                {
                    // Every unit reuses sequence numbers 3 to 5, the standard pattern for loops;
                    // the diff tells the items apart by position.
                    foreach (var un in listaUnidades)
                    {
                        opcoes.OpenComponent<MudSelectItem<int?>>(3);
                        opcoes.AddComponentParameter(4, "Value", (int?)un.Id);
                        opcoes.AddAttribute(5, "ChildContent", Texto(un.Codigo + " - " + un.Descricao));
                        opcoes.CloseComponent();
                    }
                }
            }));
            form.CloseComponent();

            form.OpenComponent<MudGrid>(32);
            form.AddComponentParameter(33, "Class", "mb-2");
            form.AddAttribute(34, "ChildContent", (RenderFragment)(grade =>
            {
                grade.OpenComponent<MudItem>(0);
                grade.AddComponentParameter(1, "xs", 6);
                grade.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal>>(0);
                    item.AddComponentParameter(1, "Label", "Quantidade");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    // A step of 0.01 makes the spinner change quantities and prices by one cent.
                    item.AddComponentParameter(4, "Step", 0.01m);
                    item.AddComponentParameter(5, "Value", tarefaAtual.Quantidade);
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor => tarefaAtual.Quantidade = valor));
                    item.CloseComponent();
                }));
                grade.CloseComponent();

                grade.OpenComponent<MudItem>(3);
                grade.AddComponentParameter(4, "xs", 6);
                grade.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal>>(0);
                    item.AddComponentParameter(1, "Label", "Valor Unit. (R$)");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    item.AddComponentParameter(4, "Step", 0.01m);
                    item.AddComponentParameter(5, "Value", tarefaAtual.ValorUnitario);
                    item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor => tarefaAtual.ValorUnitario = valor));
                    item.CloseComponent();
                }));
                grade.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenElement(35, "div");
            form.AddAttribute(36, "class", "mb-4 text-end");

            form.OpenComponent<MudText>(37);
            form.AddComponentParameter(38, "Typo", Typo.caption);
            form.AddComponentParameter(39, "Color", Color.Secondary);
            form.AddAttribute(40, "ChildContent", Texto("Subtotal Previsto:"));
            form.CloseComponent();

            form.OpenComponent<MudText>(41);
            form.AddComponentParameter(42, "Typo", Typo.h6);
            form.AddComponentParameter(43, "Color", Color.Error);
            form.AddAttribute(44, "ChildContent", (RenderFragment)(t =>
            {
                t.OpenElement(0, "strong");
                // Computed at render time from the two inputs, e.g. quantity 2.5 at R$ 40,00 shows
                // R$ 100,00; it is a preview and is not written back to tarefaAtual.
                t.AddContent(1, (tarefaAtual.Quantidade * tarefaAtual.ValorUnitario).ToString("C2", CulturaBr));
                t.CloseElement();
            }));
            form.CloseComponent();

            form.CloseElement();
        }

        form.OpenElement(45, "div");
        form.AddAttribute(46, "class", "d-flex flex-column gap-2 mt-4");

        form.OpenComponent<MudButton>(47);
        // A submit-type button inside the EditForm, so clicking it runs validation and then
        // SalvarTarefaAsync.
        form.AddComponentParameter(48, "ButtonType", ButtonType.Submit);
        form.AddComponentParameter(49, "Color", Color.Success);
        form.AddComponentParameter(50, "Variant", Variant.Filled);
        form.AddComponentParameter(51, "Size", Size.Large);
        form.AddAttribute(52, "ChildContent", Texto("Salvar Tarefa"));
        form.CloseComponent();

        // The cancel button appears only while editing an existing task; a new task form has
        // nothing to cancel back to.
        if (tarefaAtual.Id != 0)
        {
            form.OpenComponent<MudButton>(53);
            form.AddComponentParameter(54, "Color", Color.Default);
            form.AddComponentParameter(55, "Variant", Variant.Outlined);
            form.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicaoTarefa));
            form.AddAttribute(57, "ChildContent", Texto("Cancelar Edição"));
            form.CloseComponent();
        }

        form.CloseElement();
    }

    private void RenderizarTabelaTarefas(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<TarefaProjeto>>(0);
        builder.AddComponentParameter(1, "Items", listaTarefas);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Dense", true);
        builder.AddComponentParameter(4, "Elevation", 0);
        // Gives synthetic rows the grey, bold style from EstiloLinhaEAP so groupings stand out
        // from executable tasks.
        builder.AddComponentParameter(5, "RowStyleFunc", new Func<TarefaProjeto, int, string>(EstiloLinhaEAP));
        builder.AddAttribute(6, "HeaderContent", (RenderFragment)(cab =>
        {
            cab.AddContent(0, CelulaCabecalho("Máscara"));
            cab.AddContent(1, CelulaCabecalho("Descrição"));
            cab.AddContent(2, CelulaCabecalho("Unid."));
            cab.AddContent(3, CelulaCabecalho("Qtd.", "text-align: right;"));
            cab.AddContent(4, CelulaCabecalho("V. Unit.", "text-align: right;"));
            cab.AddContent(5, CelulaCabecalho("V. Total (R$)", "text-align: right;"));
            cab.AddContent(6, CelulaCabecalho("Ações", "width:100px;"));
        }));
        builder.AddAttribute(7, "RowTemplate", (RenderFragment<TarefaProjeto>)(tar => linha =>
        {
            // Decides per row whether unit, quantity and unit price are shown or replaced by a
            // dash.
            bool analitica = tar.Tipo == "Analítica";

            linha.AddContent(0, Celula("Máscara", null, Texto(tar.Mascara)));
            linha.AddContent(1, Celula("Descrição", null, Texto(tar.Descricao)));
            // Reads the task's UnidadeMedida navigation; when the service returns it unloaded, the
            // null-conditional leaves the cell empty instead of throwing.
            linha.AddContent(2, Celula("Unid.", null, Texto(analitica ? tar.UnidadeMedida?.Codigo : "-")));
            // Quantity is formatted with the current thread culture, unlike the currency columns
            // that use CulturaBr.
            linha.AddContent(3, Celula("Qtd.", "text-align: right;", Texto(analitica ? tar.Quantidade.ToString("N2") : "-")));
            linha.AddContent(4, Celula("V. Unit.", "text-align: right;", Texto(analitica ? tar.ValorUnitario.ToString("C2", CulturaBr) : "-")));
            linha.AddContent(5, Celula("V. Total (R$)", "text-align: right;", td =>
            {
                td.OpenComponent<MudText>(0);
                // The total shows for both types: dark for synthetic rows, red and bold for
                // analytic ones.
                td.AddComponentParameter(1, "Color", tar.Tipo == "Sintética" ? Color.Dark : Color.Error);
                td.AddComponentParameter(2, "Style", analitica ? "font-weight: bold;" : "");
                td.AddAttribute(3, "ChildContent", Texto(tar.ValorTotal.ToString("C2", CulturaBr)));
                td.CloseComponent();
            }));
            linha.AddContent(6, Celula(null, null, td =>
            {
                td.OpenComponent<MudIconButton>(0);
                td.AddComponentParameter(1, "Icon", Icons.Material.Filled.Edit);
                td.AddComponentParameter(2, "Color", Color.Warning);
                td.AddComponentParameter(3, "Size", Size.Small);
                // Edit loads a copy of this row into the form; delete asks for confirmation first.
                // Each lambda captures its own row.
                td.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditarTarefa(tar)));
                td.CloseComponent();

                td.OpenComponent<MudIconButton>(5);
                td.AddComponentParameter(6, "Icon", Icons.Material.Filled.Delete);
                td.AddComponentParameter(7, "Color", Color.Error);
                td.AddComponentParameter(8, "Size", Size.Small);
                td.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExcluirTarefaAsync(tar)));
                td.CloseComponent();
            }));
        }));
        builder.AddAttribute(8, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "Class", "pa-4");
            // Shown when the project has no tasks yet, suggesting a first mask such as 1.0.
            vazio.AddAttribute(2, "ChildContent", Texto("Nenhuma tarefa cadastrada nesta EAP. Crie a primeira máscara (Ex: 1.0)."));
            vazio.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Accepts null, as the unit column can pass one, and wraps any text in a one-frame fragment
    /// for ChildContent slots.
    /// </summary>
    private static RenderFragment Texto(string? texto) => b => b.AddContent(0, texto);

    /// <summary>
    /// The string is added as raw markup, so callers pass HTML such as strong tags; it renders as
    /// an h6 MudText.
    /// </summary>
    private static RenderFragment TituloCartao(string html) => b =>
    {
        b.OpenComponent<MudText>(0);
        b.AddComponentParameter(1, "Typo", Typo.h6);
        b.AddAttribute(2, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(0, html)));
        b.CloseComponent();
    };

    /// <summary>
    /// The style parameter is added only when given; the fixed sequence numbers stay valid because
    /// a skipped frame simply leaves a gap.
    /// </summary>
    private static RenderFragment CelulaCabecalho(string texto, string? estilo = null) => b =>
    {
        b.OpenComponent<MudTh>(0);
        if (estilo != null) b.AddComponentParameter(1, "Style", estilo);
        b.AddAttribute(2, "ChildContent", Texto(texto));
        b.CloseComponent();
    };

    /// <summary>
    /// DataLabel is MudTable's label for a cell in its small-screen stacked layout; the action
    /// column passes null and gets none.
    /// </summary>
    private static RenderFragment Celula(string? rotulo, string? estilo, RenderFragment conteudo) => b =>
    {
        b.OpenComponent<MudTd>(0);
        if (rotulo != null) b.AddComponentParameter(1, "DataLabel", rotulo);
        if (estilo != null) b.AddComponentParameter(2, "Style", estilo);
        b.AddAttribute(3, "ChildContent", conteudo);
        b.CloseComponent();
    };
}
