/*
 * Lets a user pick a Planejamento and then adjust the start and end dates of its tasks, with the
 * whole page built as a render tree in C# instead of markup. Initialization loads the plans.
 * Choosing a plan stores it in planejamentoSelecionado, asks PlanejamentoService to sync it, and
 * loads its tasks into listaTarefas. BuildRenderTree shows either the selection table or the
 * schedule view, depending on whether planejamentoSelecionado is null. The editor works on a copy
 * held in tarefaAtual, where an Id of 0 means no task is open; saving sends a command, reloads the
 * tasks and resets the copy.
 */
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos
{
    /// <summary>
    /// Makes the component a routable page at this path; it has no .razor markup, so all output
    /// comes from the BuildRenderTree override and the helper methods below.
    /// </summary>
    [Route("/estruturaplanejamento")]
    public class EstruturaPlanejamentoPage : ComponentBase
    {
        /// <summary>
        /// SVG path markup given to MudButton as StartIcon for the sync button; MudBlazor takes
        /// icons as raw SVG content strings.
        /// </summary>
        private const string IconeSincronizar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4V1L8 5l4 4V6c3.31 0 6 2.69 6 6 0 1.01-.25 1.97-.7 2.8l1.46 1.46C19.54 15.03 20 13.57 20 12c0-4.42-3.58-8-8-8zm0 14c-3.31 0-6-2.69-6-6 0-1.01.25-1.97.7-2.8L5.24 7.74C4.46 8.97 4 10.43 4 12c0 4.42 3.58 8 8 8v3l4-4-4-4v3z\"/>";
        /// <summary>
        /// SVG path markup used as StartIcon on each row's edit button in the schedule table.
        /// </summary>
        private const string IconeEditar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";

        /// <summary>
        /// The default! initializers only silence nullable warnings; Blazor fills these [Inject]
        /// properties before OnInitializedAsync runs, so they are not null once lifecycle code uses
        /// them.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private TarefaPlanejamentoService TarefaPlanejamentoService { get; set; } = default!;
        [Inject] private PlanejamentoService PlanejamentoService { get; set; } = default!;

        /// <summary>
        /// Stays null until OnInitializedAsync finishes, and the selection table reads that null as
        /// its Loading state.
        /// </summary>
        private List<Planejamento>? listaPlanejamentos;
        /// <summary>
        /// Decides which screen BuildRenderTree draws: null shows plan selection, non-null shows
        /// the header, editor and schedule. RecarregarCronogramaAsync and
        /// SincronizarNovasTarefasAsync also do nothing while it is null.
        /// </summary>
        private Planejamento? planejamentoSelecionado;

        /// <summary>
        /// Tasks of the selected plan. Null or empty both make the schedule card show the empty
        /// state with an import button.
        /// </summary>
        private List<TarefaPlanejamento>? listaTarefas;
        /// <summary>
        /// Editing copy for the editor card. An Id of 0 is treated as "no task selected", which is
        /// why every reset assigns a fresh instance.
        /// </summary>
        private TarefaPlanejamento tarefaAtual = new();

        /// <summary>
        /// Adapts the entity's date to the DateTime? that MudDatePicker binds to. Reads pass the
        /// value through, and a cleared picker (null) is stored as today's date, because the entity
        /// field is not nullable.
        /// </summary>
        private DateTime? DataInicioNullable
        {
            get => tarefaAtual.DataInicio;
            set => tarefaAtual.DataInicio = value ?? DateTime.Today;
        }

        /// <summary>
        /// Same adapter for the end date. A cleared picker becomes DateTime.Today, so clearing both
        /// pickers leaves start and end equal.
        /// </summary>
        private DateTime? DataTerminoNullable
        {
            get => tarefaAtual.DataTermino;
            set => tarefaAtual.DataTermino = value ?? DateTime.Today;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals per call site so the Blazor diff can match
            // frames between renders; the helpers wrap their output in OpenRegion so each can
            // restart numbering at 0.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", Texto("EAP do Planejamento (Cronograma)"));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            // With no plan chosen, only the title, divider and selection card are rendered, and
            // the method returns before the grid.
            if (planejamentoSelecionado == null)
            {
                builder.OpenRegion(6);
                RenderizarSelecaoPlanejamento(builder);
                builder.CloseRegion();
                return;
            }

            builder.OpenRegion(7);
            RenderizarCabecalhoPlanejamento(builder);
            builder.CloseRegion();

            builder.OpenComponent<MudGrid>(8);
            // Two-column grid: at md and up the editor takes 4 of 12 columns and the schedule 8;
            // below md each takes the full 12 and they stack.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(grade =>
            {
                grade.OpenComponent<MudItem>(0);
                grade.AddComponentParameter(1, "xs", 12);
                grade.AddComponentParameter(2, "md", 4);
                // Method groups with the RenderTreeBuilder signature convert directly to
                // RenderFragment, so MudItem calls these methods when it renders its content.
                grade.AddAttribute(3, "ChildContent", (RenderFragment)RenderizarEditor);
                grade.CloseComponent();

                grade.OpenComponent<MudItem>(4);
                grade.AddComponentParameter(5, "xs", 12);
                grade.AddComponentParameter(6, "md", 8);
                grade.AddAttribute(7, "ChildContent", (RenderFragment)RenderizarCronograma);
                grade.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Card listing every loaded plan, with a button per row that starts
        /// SelecionarPlanejamentoAsync for that row's plan.
        /// </summary>
        private void RenderizarSelecaoPlanejamento(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 3);
            builder.AddComponentParameter(2, "Style", "border: 1px solid var(--mud-palette-info);");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cartao =>
            {
                RenderizarCabecalhoCartao(cartao, 0, "background-color: var(--mud-palette-info); color: white;",
                    Marcacao("<strong>1. Selecione um Planejamento</strong>"));

                cartao.OpenComponent<MudCardContent>(1);
                cartao.AddComponentParameter(2, "Class", "pa-0");
                cartao.AddAttribute(3, "ChildContent", (RenderFragment)(conteudo =>
                {
                    conteudo.OpenComponent<MudTable<Planejamento>>(0);
                    // Items can be null here. Loading below is true in that case, so the table
                    // shows its loading state until OnInitializedAsync has stored the list.
                    conteudo.AddComponentParameter(1, "Items", listaPlanejamentos);
                    conteudo.AddComponentParameter(2, "Hover", true);
                    conteudo.AddComponentParameter(3, "Dense", true);
                    conteudo.AddComponentParameter(4, "Elevation", 0);
                    conteudo.AddComponentParameter(5, "Loading", listaPlanejamentos == null);
                    conteudo.AddAttribute(6, "HeaderContent", (RenderFragment)(cabecalho =>
                    {
                        Cabecalho(cabecalho, 0, "Código");
                        Cabecalho(cabecalho, 1, "Planejamento");
                        Cabecalho(cabecalho, 2, "Projeto Base");
                        Cabecalho(cabecalho, 3, "Período");
                        Cabecalho(cabecalho, 4, "Ação", "width:180px;");
                    }));
                    // RenderFragment<Planejamento> is a function from a row item to a fragment.
                    // MudTable calls it once per item, so plan is the row being drawn and the
                    // button lambda captures that same instance.
                    conteudo.AddAttribute(7, "RowTemplate", (RenderFragment<Planejamento>)(plan => linha =>
                    {
                        Celula(linha, 0, "Código", c =>
                        {
                            c.OpenElement(0, "strong");
                            c.AddContent(1, plan.Codigo);
                            c.CloseElement();
                        });
                        Celula(linha, 1, "Planejamento", c => c.AddContent(0, plan.Nome));
                        // Projeto may be null; the null-conditional then passes null, and
                        // AddContent renders nothing in that cell.
                        Celula(linha, 2, "Projeto Base", c => c.AddContent(0, plan.Projeto?.Nome));
                        Celula(linha, 3, "Período", Texto(Periodo(plan.DataInicio, plan.DataTermino)));
                        // The action column gets a null label, so Celula leaves DataLabel unset
                        // for it.
                        Celula(linha, 4, null, c =>
                        {
                            c.OpenComponent<MudButton>(0);
                            c.AddComponentParameter(1, "Color", Color.Primary);
                            c.AddComponentParameter(2, "Variant", Variant.Filled);
                            c.AddComponentParameter(3, "Size", Size.Small);
                            // Created with this component as receiver, so after the async handler
                            // yields or finishes, Blazor re-renders this page and the view
                            // switches to the schedule.
                            c.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelecionarPlanejamentoAsync(plan)));
                            c.AddAttribute(5, "ChildContent", Texto("Montar Cronograma"));
                            c.CloseComponent();
                        });
                    }));
                    // Shown by MudTable only when Items is non-null and empty; while the list is
                    // null the Loading state is shown instead.
                    conteudo.AddAttribute(8, "NoRecordsContent", (RenderFragment)(vazio =>
                    {
                        vazio.OpenComponent<MudText>(0);
                        vazio.AddComponentParameter(1, "Class", "pa-4");
                        vazio.AddComponentParameter(2, "Color", Color.Error);
                        vazio.AddAttribute(3, "ChildContent", Texto("Nenhum planejamento encontrado."));
                        vazio.CloseComponent();
                    }));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Header strip for the chosen plan: code, name and overall period on the left; sync and
        /// change-plan buttons on the right.
        /// </summary>
        private void RenderizarCabecalhoPlanejamento(RenderTreeBuilder builder)
        {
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
                    t.AddMarkupContent(0, "<strong>Planejamento:</strong> ");
                    // The null-conditionals guard renders where the plan is null, though this
                    // method is only reached after BuildRenderTree has checked
                    // planejamentoSelecionado is non-null.
                    t.AddContent(1, planejamentoSelecionado?.Codigo);
                    t.AddContent(2, " - ");
                    t.AddContent(3, planejamentoSelecionado?.Nome);
                }));
                papel.CloseComponent();

                papel.OpenComponent<MudText>(4);
                papel.AddComponentParameter(5, "Typo", Typo.body2);
                papel.AddComponentParameter(6, "Color", Color.Secondary);
                papel.AddAttribute(7, "ChildContent", (RenderFragment)(t =>
                {
                    t.AddContent(0, "Período Global: ");
                    t.AddContent(1, Periodo(planejamentoSelecionado?.DataInicio, planejamentoSelecionado?.DataTermino));
                }));
                papel.CloseComponent();

                papel.CloseElement();

                papel.OpenElement(8, "div");
                papel.AddAttribute(9, "class", "d-flex gap-2");

                papel.OpenComponent<MudButton>(10);
                papel.AddComponentParameter(11, "Variant", Variant.Outlined);
                papel.AddComponentParameter(12, "Color", Color.Primary);
                papel.AddComponentParameter(13, "StartIcon", IconeSincronizar);
                // Runs the same sync as initial selection, then reloads the task list; useful
                // after tasks were added to the base project.
                papel.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SincronizarNovasTarefasAsync));
                papel.AddAttribute(15, "ChildContent", Texto("Sincronizar EAP do Projeto"));
                papel.CloseComponent();

                papel.OpenComponent<MudButton>(16);
                papel.AddComponentParameter(17, "Variant", Variant.Outlined);
                papel.AddComponentParameter(18, "Color", Color.Dark);
                // VoltarParaSelecao only clears state; the re-render that follows the callback
                // then draws the selection card again, reusing the already loaded plan list.
                papel.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, VoltarParaSelecao));
                papel.AddAttribute(20, "ChildContent", Texto("Trocar Planejamento"));
                papel.CloseComponent();

                papel.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Editor card, sticky at 20px from the top so it stays visible while the schedule table
        /// scrolls. It shows either a hint or the date form, depending on tarefaAtual.Id.
        /// </summary>
        private void RenderizarEditor(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 3);
            builder.AddComponentParameter(2, "Style", "border: 1px solid var(--mud-palette-primary); position: sticky; top: 20px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cartao =>
            {
                RenderizarCabecalhoCartao(cartao, 0, "background-color: var(--mud-palette-primary); color: white;", t =>
                {
                    t.OpenElement(0, "strong");
                    // The title tracks the same Id == 0 rule as the body below, so the hint and
                    // the form each get a matching heading.
                    t.AddContent(1, tarefaAtual.Id == 0 ? "Selecione uma tarefa ao lado" : "Ajustar Cronograma da Tarefa");
                    t.CloseElement();
                });

                cartao.OpenComponent<MudCardContent>(1);
                cartao.AddAttribute(2, "ChildContent", (RenderFragment)(conteudo =>
                {
                    // Hint branch uses sequences 0 to 3 and the form branch 4 to 7, so the two
                    // alternatives never share frame numbers in this fragment.
                    if (tarefaAtual.Id == 0)
                    {
                        conteudo.OpenComponent<MudText>(0);
                        conteudo.AddComponentParameter(1, "Typo", Typo.body2);
                        conteudo.AddComponentParameter(2, "Color", Color.Secondary);
                        conteudo.AddAttribute(3, "ChildContent", Texto("Clique em \"Editar Datas\" numa tarefa analítica na tabela ao lado para definir o seu período de execução."));
                        conteudo.CloseComponent();
                        return;
                    }

                    conteudo.OpenComponent<EditForm>(4);
                    conteudo.AddComponentParameter(5, "Model", tarefaAtual);
                    // EditForm invokes this when a submit passes validation of its EditContext.
                    // Only the Submit-type button rendered inside the form triggers it.
                    conteudo.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarDatasTarefaAsync));
                    // The EditContext argument is ignored; the lambda returns the
                    // RenderizarFormulario method group as the fragment, and that method reads
                    // tarefaAtual directly.
                    conteudo.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => RenderizarFormulario));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Form body. Read-only mask, type and description come first. Synthetic tasks get a
        /// warning instead of date pickers, and every other type gets the pickers and duration. The
        /// save button appears only for "Analítica", followed by an always-present Cancelar.
        /// </summary>
        private void RenderizarFormulario(RenderTreeBuilder form)
        {
            // Concatenation with null yields empty text, so a task without TarefaProjeto shows
            // just " - " in this field.
            CampoSomenteLeitura(form, 0, tarefaAtual.TarefaProjeto?.Mascara + " - " + tarefaAtual.TarefaProjeto?.Tipo, "Máscara / Tipo");
            CampoSomenteLeitura(form, 1, tarefaAtual.TarefaProjeto?.Descricao, "Descrição da Tarefa");

            // The string compares exactly against "Sintética", so any other Tipo value, including
            // null, falls into the else branch and gets date pickers.
            if (tarefaAtual.TarefaProjeto?.Tipo == "Sintética")
            {
                form.OpenComponent<MudAlert>(2);
                form.AddComponentParameter(3, "Severity", Severity.Warning);
                form.AddComponentParameter(4, "Class", "mb-3");
                form.AddAttribute(5, "ChildContent", Texto("As tarefas sintéticas têm as suas datas calculadas automaticamente com base nas tarefas filhas."));
                form.CloseComponent();
            }
            else
            {
                form.OpenComponent<MudGrid>(6);
                form.AddComponentParameter(7, "Class", "mb-3");
                form.AddAttribute(8, "ChildContent", (RenderFragment)(grade =>
                {
                    // Passes the current value plus a setter lambda; SeletorData wires that lambda
                    // to DateChanged, so picking a date writes through the nullable adapter into
                    // tarefaAtual.
                    SeletorData(grade, 0, "Data de Início", DataInicioNullable, valor => DataInicioNullable = valor);
                    SeletorData(grade, 1, "Data de Término", DataTerminoNullable, valor => DataTerminoNullable = valor);
                }));
                form.CloseComponent();

                form.OpenElement(9, "div");
                form.AddAttribute(10, "class", "mb-4 text-end");

                form.OpenComponent<MudText>(11);
                form.AddComponentParameter(12, "Typo", Typo.caption);
                form.AddComponentParameter(13, "Color", Color.Secondary);
                form.AddAttribute(14, "ChildContent", Texto("Duração Estimada:"));
                form.CloseComponent();

                form.OpenComponent<MudText>(15);
                form.AddComponentParameter(16, "Typo", Typo.h6);
                form.AddComponentParameter(17, "Color", Color.Primary);
                form.AddAttribute(18, "ChildContent", (RenderFragment)(t =>
                {
                    t.OpenElement(0, "strong");
                    // Shows DuracaoDias from the editing copy, re-read on each render, not the
                    // value from the table row.
                    t.AddContent(1, tarefaAtual.DuracaoDias);
                    t.AddContent(2, " dias");
                    t.CloseElement();
                }));
                form.CloseComponent();

                form.CloseElement();
            }

            form.OpenElement(19, "div");
            form.AddAttribute(20, "class", "d-flex flex-column gap-2");

            // Save appears only for "Analítica"; a task whose type is neither value gets pickers
            // but no way to submit, only Cancelar.
            if (tarefaAtual.TarefaProjeto?.Tipo == "Analítica")
            {
                form.OpenComponent<MudButton>(21);
                form.AddComponentParameter(22, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(23, "Color", Color.Success);
                form.AddComponentParameter(24, "Variant", Variant.Filled);
                form.AddAttribute(25, "ChildContent", Texto("Salvar Datas"));
                form.CloseComponent();
            }

            form.OpenComponent<MudButton>(26);
            form.AddComponentParameter(27, "Color", Color.Default);
            form.AddComponentParameter(28, "Variant", Variant.Outlined);
            // CancelarEdicao swaps in a fresh TarefaPlanejamento. Because EditarDatas edited a
            // copy, the row in listaTarefas keeps its dates unchanged.
            form.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
            form.AddAttribute(30, "ChildContent", Texto("Cancelar"));
            form.CloseComponent();

            form.CloseElement();
        }

        /// <summary>
        /// Schedule card: either an empty state offering to import the project structure, or a
        /// table of all tasks, with synthetic rows styled by EstiloLinhaCronograma and edit buttons
        /// on analytic rows.
        /// </summary>
        private void RenderizarCronograma(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 3);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cartao =>
            {
                RenderizarCabecalhoCartao(cartao, 0, "background-color: var(--mud-palette-secondary); color: white;",
                    Marcacao("<strong>Cronograma do Projeto</strong>"));

                cartao.OpenComponent<MudCardContent>(1);
                cartao.AddComponentParameter(2, "Class", "pa-0");
                cartao.AddAttribute(3, "ChildContent", (RenderFragment)(conteudo =>
                {
                    // Both an unloaded (null) and an empty list land here. Right after a first
                    // selection, the render during the awaits shows this state briefly before
                    // tasks arrive.
                    if (listaTarefas == null || !listaTarefas.Any())
                    {
                        conteudo.OpenElement(0, "div");
                        conteudo.AddAttribute(1, "class", "pa-6 text-center");

                        conteudo.OpenComponent<MudText>(2);
                        conteudo.AddComponentParameter(3, "Typo", Typo.body1);
                        conteudo.AddComponentParameter(4, "Class", "mb-4");
                        conteudo.AddAttribute(5, "ChildContent", Texto("O cronograma está vazio."));
                        conteudo.CloseComponent();

                        conteudo.OpenComponent<MudButton>(6);
                        conteudo.AddComponentParameter(7, "Color", Color.Primary);
                        conteudo.AddComponentParameter(8, "Variant", Variant.Filled);
                        conteudo.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SincronizarNovasTarefasAsync));
                        conteudo.AddAttribute(10, "ChildContent", Texto("Importar EAP do Projeto Agora"));
                        conteudo.CloseComponent();

                        conteudo.CloseElement();
                        return;
                    }

                    conteudo.OpenComponent<MudTable<TarefaPlanejamento>>(11);
                    conteudo.AddComponentParameter(12, "Items", listaTarefas);
                    conteudo.AddComponentParameter(13, "Hover", true);
                    conteudo.AddComponentParameter(14, "Dense", true);
                    conteudo.AddComponentParameter(15, "Elevation", 0);
                    // MudTable calls this per row with the item and its row index, and applies the
                    // returned CSS string as the row style.
                    conteudo.AddComponentParameter(16, "RowStyleFunc", new Func<TarefaPlanejamento, int, string>(EstiloLinhaCronograma));
                    conteudo.AddAttribute(17, "HeaderContent", (RenderFragment)(cabecalho =>
                    {
                        Cabecalho(cabecalho, 0, "Máscara");
                        Cabecalho(cabecalho, 1, "Tipo");
                        Cabecalho(cabecalho, 2, "Descrição");
                        Cabecalho(cabecalho, 3, "Início");
                        Cabecalho(cabecalho, 4, "Fim");
                        Cabecalho(cabecalho, 5, "Duração");
                        Cabecalho(cabecalho, 6, "Ações", "width:120px;");
                    }));
                    conteudo.AddAttribute(18, "RowTemplate", (RenderFragment<TarefaPlanejamento>)(tar => linha =>
                    {
                        Celula(linha, 0, "Máscara", c => c.AddContent(0, tar.TarefaProjeto?.Mascara));
                        Celula(linha, 1, "Tipo", c => c.AddContent(0, tar.TarefaProjeto?.Tipo));
                        Celula(linha, 2, "Descrição", c => c.AddContent(0, tar.TarefaProjeto?.Descricao));
                        // DataInicio and DataTermino are passed as plain DateTime values, so every
                        // row always shows a formatted date in these columns.
                        Celula(linha, 3, "Início", DataDaTarefa(tar, tar.DataInicio));
                        Celula(linha, 4, "Fim", DataDaTarefa(tar, tar.DataTermino));
                        Celula(linha, 5, "Duração", c =>
                        {
                            c.AddContent(0, tar.DuracaoDias);
                            c.AddContent(1, " dias");
                        });
                        Celula(linha, 6, null, c =>
                        {
                            if (tar.TarefaProjeto?.Tipo == "Analítica")
                            {
                                c.OpenComponent<MudButton>(0);
                                c.AddComponentParameter(1, "Color", Color.Warning);
                                c.AddComponentParameter(2, "Variant", Variant.Filled);
                                c.AddComponentParameter(3, "Size", Size.Small);
                                c.AddComponentParameter(4, "StartIcon", IconeEditar);
                                // The lambda captures this row's task; EditarDatas copies it into
                                // tarefaAtual, and the re-render opens the form in the editor
                                // card.
                                c.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditarDatas(tar)));
                                c.AddAttribute(6, "ChildContent", Texto("Editar"));
                                c.CloseComponent();
                            }
                        });
                    }));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Date cell: synthetic tasks in Dark colour, all others in Primary, and only analytic
        /// tasks in bold. A type matching neither string gets Primary without bold.
        /// </summary>
        private static RenderFragment DataDaTarefa(TarefaPlanejamento tar, DateTime data) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Color", tar.TarefaProjeto?.Tipo == "Sintética" ? Color.Dark : Color.Primary);
            builder.AddComponentParameter(2, "Style", tar.TarefaProjeto?.Tipo == "Analítica" ? "font-weight: bold;" : "");
            builder.AddAttribute(3, "ChildContent", Texto(data.ToString("dd/MM/yyyy")));
            builder.CloseComponent();
        };

        /// <summary>
        /// Date picker in a half-width grid item. valor is captured at render time, so the picker
        /// shows what the adapter held when this render began. The DateChanged callback, bound with
        /// this component as receiver, triggers a re-render that feeds the new value back in.
        /// </summary>
        private void SeletorData(RenderTreeBuilder builder, int sequencia, string rotulo, DateTime? valor, Action<DateTime?> alterar)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 6);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudDatePicker>(0);
                item.AddComponentParameter(1, "Label", rotulo);
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "Margin", Margin.Dense);
                item.AddComponentParameter(4, "Date", valor);
                item.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Read-only text field with only Value set and no ValueChanged, so it just displays the
        /// given string.
        /// </summary>
        private static void CampoSomenteLeitura(RenderTreeBuilder builder, int sequencia, string? valor, string rotulo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "Label", rotulo);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "Margin", Margin.Dense);
            builder.AddComponentParameter(5, "ReadOnly", true);
            builder.AddComponentParameter(6, "Class", "mb-3");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared coloured card header. The caller supplies the style and the title fragment,
        /// placed inside an h6 MudText.
        /// </summary>
        private static void RenderizarCabecalhoCartao(RenderTreeBuilder builder, int sequencia, string estilo, RenderFragment titulo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudCardHeader>(0);
            builder.AddComponentParameter(1, "Style", estilo);
            builder.AddAttribute(2, "CardHeaderContent", (RenderFragment)(cabecalho =>
            {
                cabecalho.OpenComponent<MudText>(0);
                cabecalho.AddComponentParameter(1, "Typo", Typo.h6);
                cabecalho.AddAttribute(2, "ChildContent", titulo);
                cabecalho.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Header cell whose Style parameter is added only when estilo is given, leaving MudTh's
        /// default otherwise.
        /// </summary>
        private static void Cabecalho(RenderTreeBuilder builder, int sequencia, string texto, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
                builder.AddComponentParameter(1, "Style", estilo);
            builder.AddAttribute(2, "ChildContent", Texto(texto));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Data cell. The DataLabel, when given, is the caption MudTable shows next to the value in
        /// its stacked small-screen layout.
        /// </summary>
        private static void Celula(RenderTreeBuilder builder, int sequencia, string? rotulo, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            if (rotulo != null)
                builder.AddComponentParameter(1, "DataLabel", rotulo);
            builder.AddAttribute(2, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// AddContent HTML-encodes the text, so values from entities render as plain text.
        /// </summary>
        private static RenderFragment Texto(string? texto) => builder => builder.AddContent(0, texto);

        /// <summary>
        /// AddMarkupContent inserts the string as raw HTML; here it is only given constant literals
        /// that contain markup tags.
        /// </summary>
        private static RenderFragment Marcacao(string marcacao) => builder => builder.AddMarkupContent(0, marcacao);

        /// <summary>
        /// A null end is formatted as an empty string, so a missing date leaves only the " a "
        /// separator on that side; the / in the format is the culture's date separator.
        /// </summary>
        private static string Periodo(DateTime? inicio, DateTime? fim) =>
            inicio?.ToString("dd/MM/yyyy") + " a " + fim?.ToString("dd/MM/yyyy");

        /// <summary>
        /// Blazor renders once before this await completes, which is when the selection table shows
        /// its loading state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Carrega todos os planejamentos disponíveis na listagem inicial
            listaPlanejamentos = await PlanejamentoService.ObterAsync();
        }

        /// <summary>
        /// Order matters: the plan is stored first because RecarregarCronogramaAsync returns early
        /// while planejamentoSelecionado is null. The sync runs before the reload so the loaded
        /// list includes any generated tasks.
        /// </summary>
        private async Task SelecionarPlanejamentoAsync(Planejamento plan)
        {
            planejamentoSelecionado = plan;

            // Executa a sincronização/geração automática de todos os itens do projeto base
            await PlanejamentoService.SincronizarEAPAsync(plan.Id);

            // Loads the tasks the preceding sync produced. If either call throws, the editor is
            // not reset and the plan stays selected.
            await RecarregarCronogramaAsync();

            // Limpa o editor
            tarefaAtual = new TarefaPlanejamento();
        }

        /// <summary>
        /// The guard makes this a no-op when no plan is chosen. The success snackbar runs only
        /// after the sync and the reload both complete without throwing.
        /// </summary>
        private async Task SincronizarNovasTarefasAsync()
        {
            if (planejamentoSelecionado == null) return;

            await PlanejamentoService.SincronizarEAPAsync(planejamentoSelecionado.Id);
            await RecarregarCronogramaAsync();
            Snackbar.Add("EAP sincronizada com o projeto base com sucesso!", Severity.Success);
        }

        /// <summary>
        /// Clearing listaTarefas as well keeps the previous plan's tasks from showing when another
        /// plan is chosen before its reload finishes.
        /// </summary>
        private void VoltarParaSelecao()
        {
            planejamentoSelecionado = null;
            listaTarefas = null;
            tarefaAtual = new TarefaPlanejamento();
        }

        private async Task RecarregarCronogramaAsync()
        {
            if (planejamentoSelecionado == null) return;
            listaTarefas = await TarefaPlanejamentoService.ObterPorPlanejamentoAsync(planejamentoSelecionado.Id);
        }

        /// <summary>
        /// Grey background and bold for synthetic rows; an empty string leaves every other row at
        /// the table's default style.
        /// </summary>
        private string EstiloLinhaCronograma(TarefaPlanejamento tar, int index)
        {
            if (tar.TarefaProjeto?.Tipo == "Sintética")
                return "background-color: var(--mud-palette-background-grey); font-weight: bold;";
            return "";
        }

        /// <summary>
        /// Builds a new instance so date edits do not touch the row object in listaTarefas until a
        /// save reloads the list. TarefaProjeto is shared by reference, and the DateTime values are
        /// copied as values.
        /// </summary>
        private void EditarDatas(TarefaPlanejamento tar)
        {
            tarefaAtual = new TarefaPlanejamento
            {
                Id = tar.Id,
                PlanejamentoId = tar.PlanejamentoId,
                TarefaProjetoId = tar.TarefaProjetoId,
                TarefaProjeto = tar.TarefaProjeto,
                DataInicio = tar.DataInicio,
                DataTermino = tar.DataTermino
            };
        }

        /// <summary>
        /// A fresh instance carries the Id of 0 that RenderizarEditor reads as "nothing selected".
        /// </summary>
        private void CancelarEdicao()
        {
            tarefaAtual = new TarefaPlanejamento();
        }

        /// <summary>
        /// Rejects an end before the start but allows equal dates. On rejection the editor stays
        /// open with the user's values, so they can be corrected.
        /// </summary>
        private async Task SalvarDatasTarefaAsync()
        {
            if (tarefaAtual.DataTermino < tarefaAtual.DataInicio)
            {
                Snackbar.Add("A data de término não pode ser anterior à data de início.", Severity.Error);
                return;
            }

            // The command is built from the editing copy, so the values sent are those shown in
            // the form, including its DuracaoDias.
            var command = new SalvarTarefaPlanejamentoCommand(
                tarefaAtual.Id,
                tarefaAtual.PlanejamentoId,
                tarefaAtual.TarefaProjetoId,
                tarefaAtual.DataInicio,
                tarefaAtual.DataTermino,
                tarefaAtual.DuracaoDias,
                tarefaAtual.ValorDiarioPlanejado);

            await TarefaPlanejamentoService.SalvarDatasAsync(command);
            // The reload runs before the editor is cleared, so the table shows the saved dates as
            // soon as the editor returns to its hint.
            await RecarregarCronogramaAsync();
            CancelarEdicao();
            Snackbar.Add("Datas ajustadas e tarefas sintéticas recalculadas!", Severity.Success);
        }
    }
}
