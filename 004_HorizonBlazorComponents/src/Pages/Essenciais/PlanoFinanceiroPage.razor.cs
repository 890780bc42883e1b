/*
 * Shows a routed page for browsing and maintaining chart-of-accounts entries. The page is built by
 * hand in BuildRenderTree instead of Razor markup. The exibindoFormulario flag switches between
 * two views: a filter panel above a paged table, or an edit form bound to planoAtual. Data comes
 * from PlanoFinanceiroService. Planos holds the rows shown in the table and ContasSinteticas holds
 * the choices for the parent-account dropdown, and both are reloaded after every save or delete.
 * The small static and instance helpers at the end each wrap one MudBlazor component in its own
 * region, so callers can reuse low sequence numbers without clashing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.DTOs.Essenciais;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace Horizon.Blazor.Components.Pages.Essenciais
{
    [Route("/planofinanceiro")]
    public class PlanoFinanceiroPage : ComponentBase
    {
        /// <summary>
        /// Dependencies come from the DI container through property injection; the default!
        /// initializer only silences nullable warnings until the framework sets them before
        /// OnInitializedAsync runs.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;

        /// <summary>
        /// Stays null until the first load finishes, and the table uses that null to show its
        /// loading state. A search replaces it with filtered results, while clearing, saving or
        /// deleting replaces it with the full list.
        /// </summary>
        private List<PlanoFinanceiro>? Planos;
        /// <summary>
        /// Feeds only the parent-account dropdown in the form; it is reloaded after save and delete
        /// so a newly created or removed account shows up or disappears as a parent choice.
        /// </summary>
        private List<PlanoFinanceiro>? ContasSinteticas;
        /// <summary>
        /// Read once per render in BuildRenderTree to pick the list view or the form view; the
        /// form's handlers reset it to false when they finish.
        /// </summary>
        private bool exibindoFormulario = false;
        /// <summary>
        /// Is the EditForm model; an Id of 0 marks a new account both for the form title and for
        /// the success message after saving.
        /// </summary>
        private FormPlanoFinanceiro planoAtual = new();

        /// <summary>
        /// Is the filter form's model; LimparFiltros swaps in a new instance, which resets every
        /// filter field to its default.
        /// </summary>
        private FiltroPlano filtro = new();

        /// <summary>
        /// These are raw SVG path markup strings handed to MudBlazor as icon content: the first is
        /// the start icon of the "Nova Conta" button, and the other two mark synthetic rows and
        /// non-synthetic rows in the description column.
        /// </summary>
        private const string IconeAdicionar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
        private const string IconePasta = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 6h-8l-2-2H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2zm0 12H4V8h16v10z\"/>";
        private const string IconeArquivo = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 2c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6H6zm7 7V3.5L18.5 9H13z\"/>";

        // Classes internas espelhando o DTO
        public class FormPlanoFinanceiro
        {
            /// <summary>
            /// Stays 0 for a new entry; Editar copies the entity's Id here, and SalvarAsync passes
            /// it unchanged in the command.
            /// </summary>
            public int Id { get; set; }

            [Required(ErrorMessage = "O campo Código é obrigatório.")]
            [MaxLength(20)]
            public string Codigo { get; set; } = string.Empty;

            [Required(ErrorMessage = "O campo Descrição é obrigatório.")]
            [MaxLength(100)]
            public string Descricao { get; set; } = string.Empty;

            /// <summary>
            /// Starts at 1, matching the Min of 1 that the numeric field applies in the form.
            /// </summary>
            public int Nivel { get; set; } = 1;

            [Required(ErrorMessage = "O Tipo é obrigatório.")]
            [MaxLength(1)]
            public string Tipo { get; set; } = "S"; // S = Sintética, A = Analítica

            /// <summary>
            /// The form has no input for this flag, so it keeps the value copied from the entity on
            /// edit, or false for a new entry, and is sent as-is in the command.
            /// </summary>
            public bool Analitica { get; set; }
            public bool Ativo { get; set; } = true;
            /// <summary>
            /// Null means no parent; clearing the clearable parent select writes null here.
            /// </summary>
            public int? PaiId { get; set; }
        }

        public class FiltroPlano
        {
            public string Codigo { get; set; } = string.Empty;
            public string Descricao { get; set; } = string.Empty;
            public string Tipo { get; set; } = "Todos";
        }

        /// <summary>
        /// The awaits run one after the other, so the table list is requested before the parent
        /// choices and the first render may show the table still loading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ObterAsync();
            await CarregarContasSinteticasAsync();
        }

        private async Task ObterAsync()
        {
            Planos = await PlanoFinanceiroService.ObterAsync();
        }

        private async Task CarregarContasSinteticasAsync()
        {
            ContasSinteticas = await PlanoFinanceiroService.ObterContasSinteticasAsync();
        }

        // ==========================================================================
        // EVENTOS DO FILTRO SUPERIOR
        // ==========================================================================
        private async Task PesquisarAsync()
        {
            Planos = await PlanoFinanceiroService.BuscarFiltradoAsync(
                filtro.Codigo,
                filtro.Descricao,
                filtro.Tipo,
                "Todos");
        }

        /// <summary>
        /// A new FiltroPlano instance is used rather than clearing fields, so the EditForm receives
        /// a different Model; the full unfiltered list is then reloaded instead of re-running the
        /// search.
        /// </summary>
        private async Task LimparFiltros()
        {
            filtro = new FiltroPlano();
            await ObterAsync();
        }

        // ==========================================================================
        // EVENTOS DE TELA E FORMULÁRIO
        // ==========================================================================
        private void AbrirFormularioNovo()
        {
            // A fresh instance keeps values left over from a previous edit out of the new-entry
            // form and guarantees Id 0.
            planoAtual = new FormPlanoFinanceiro();
            exibindoFormulario = true;
        }

        private void Editar(PlanoFinanceiro planoSelecionado)
        {
            // Copies the entity into a separate form object so typing in the form does not change
            // the row shown in the table; cancelling therefore needs no undo.
            planoAtual = new FormPlanoFinanceiro
            {
                Id = planoSelecionado.Id,
                Codigo = planoSelecionado.Codigo,
                Descricao = planoSelecionado.Descricao,
                Nivel = planoSelecionado.Nivel,
                Tipo = planoSelecionado.Tipo,
                Analitica = planoSelecionado.Analitica,
                Ativo = planoSelecionado.Ativo,
                PaiId = planoSelecionado.PaiId
            };

            exibindoFormulario = true;
        }

        /// <summary>
        /// Only hides the form; planoAtual keeps its values but is replaced the next time a form is
        /// opened.
        /// </summary>
        private void CancelarEdicao()
        {
            exibindoFormulario = false;
        }

        private async Task SalvarAsync()
        {
            // Decided before the save call, so the success message follows whether the form
            // started from a new entry (Id 0) or an existing one.
            var isNovoRegistro = planoAtual.Id == 0;

            var command = new SalvarPlanoFinanceiroCommand(
                planoAtual.Id,
                planoAtual.Codigo,
                planoAtual.Descricao,
                planoAtual.Nivel,
                planoAtual.Tipo,
                planoAtual.Analitica,
                planoAtual.Ativo,
                planoAtual.PaiId
            );

            // If this call throws, the lines below never run: the form stays open, nothing is
            // reloaded and no success message appears.
            await PlanoFinanceiroService.SalvarAsync(command);
            exibindoFormulario = false;
            // Both lists are reloaded because a save can change the table rows and also which
            // accounts can act as parents.
            await ObterAsync();
            await CarregarContasSinteticasAsync();

            Snackbar.Add(
                isNovoRegistro ? "Conta registrada com sucesso!" : "Conta editada com sucesso!",
                Severity.Success
            );
        }

        /// <summary>
        /// Deletion has two steps: a service check that can block the delete outright, and then a
        /// yes/cancel confirmation.
        /// </summary>
        private async Task PrepararExclusaoAsync(PlanoFinanceiro planoSelecionado)
        {
            // Não deixa excluir se essa conta for pai de outras
            var contasVinculadas = await PlanoFinanceiroService.PossuiRelacionamentosAsync(planoSelecionado.Id);

            if (contasVinculadas)
            {
                // The message is a MarkupString and is rendered as raw HTML, so the account text
                // is HTML-encoded first; without that, any markup characters in the code or
                // description would be interpreted instead of shown.
                await DialogService.ShowMessageBoxAsync(
                    "Exclusão Bloqueada",
                    (MarkupString)$"A conta <strong>{System.Net.WebUtility.HtmlEncode(planoSelecionado.CodigoDescricao)}</strong> não pode ser excluída pois possui contas filhas atreladas a ela ou registros financeiros vinculados.<br/><br/><span class='text-muted small'>Dica: Exclua ou mova as contas filhas primeiro.</span>",
                    yesText: "Entendi"
                );
                // Returns without asking for confirmation, so a blocked account never reaches
                // RemoverAsync.
                return;
            }

            // This variant takes a plain string, so no encoding is needed. It returns a nullable
            // bool, which is true only when the yes button is chosen.
            var confirmar = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir a conta {planoSelecionado.CodigoDescricao}?\nEsta ação não poderá ser desfeita.",
                yesText: "Sim, Excluir",
                cancelText: "Cancelar"
            );

            // Comparing with true also treats a dismissed dialog (null) as a refusal.
            if (confirmar == true)
            {
                await PlanoFinanceiroService.RemoverAsync(planoSelecionado.Id);
                await ObterAsync();
                await CarregarContasSinteticasAsync();

                Snackbar.Add("Conta excluída com sucesso!", Severity.Success);
            }
        }

        // ==========================================================================
        // RENDERIZAÇÃO DA TELA
        // ==========================================================================
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers in a hand-written render tree must be literal and stable so the
            // diffing algorithm can match frames between renders; they are not computed.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Plano Financeiro")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            // Each branch gets its own region (6 or 7), so toggling between the list and the form
            // never lets the diff pair frames from one view with frames from the other.
            if (!exibindoFormulario)
            {
                builder.OpenRegion(6);
                RenderizarFiltro(builder);
                RenderizarTabela(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(7);
                RenderizarFormulario(builder);
                builder.CloseRegion();
            }
        }

        private void RenderizarFiltro(RenderTreeBuilder builder)
        {
            // Region 0 here is nested inside region 6 of the caller, so its numbering starts over
            // and does not collide with the table's region 1.
            builder.OpenRegion(0);
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudText>(0);
                papel.AddComponentParameter(1, "Typo", Typo.h6);
                papel.AddComponentParameter(2, "Class", "mb-3");
                papel.AddAttribute(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Filtro de Consulta")));
                papel.CloseComponent();

                // No validator is added to the filter form, and FiltroPlano carries no
                // annotations, so OnValidSubmit fires on every submit and runs PesquisarAsync.
                papel.OpenComponent<EditForm>(4);
                papel.AddComponentParameter(5, "Model", filtro);
                papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
                // The EditContext parameter is not used; the fields read and write filtro
                // directly.
                papel.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(contexto => formulario =>
                {
                    formulario.OpenComponent<MudGrid>(0);
                    formulario.AddAttribute(1, "ChildContent", (RenderFragment)(grade =>
                    {
                        // On medium screens the widths 3, 6 and 3 add up to the grid's 12 columns,
                        // placing all three filters in one row; on small screens each takes the
                        // full width.
                        RenderizarItem(grade, 0, 3, item =>
                            RenderizarCampoTexto(item, "Código (Ex: 1.1.01)", filtro.Codigo, valor => filtro.Codigo = valor, denso: true));

                        RenderizarItem(grade, 1, 6, item =>
                            RenderizarCampoTexto(item, "Descrição", filtro.Descricao, valor => filtro.Descricao = valor, denso: true));

                        RenderizarItem(grade, 2, 3, item =>
                            RenderizarSelecao(item, "Tipo da Conta", filtro.Tipo, valor => filtro.Tipo = valor, opcoes =>
                            {
                                RenderizarOpcao(opcoes, 0, "Todos", "Todos");
                                RenderizarOpcao(opcoes, 1, "S", "Sintética (Agrupadora)");
                                RenderizarOpcao(opcoes, 2, "A", "Analítica (Lançamentos)");
                            }, denso: true));
                    }));
                    formulario.CloseComponent();

                    formulario.OpenElement(2, "div");
                    formulario.AddAttribute(3, "class", "mt-4 d-flex gap-2");
                    // This is the only submit button in the filter form, so clicking it (or
                    // pressing Enter in a field) starts the search.
                    RenderizarBotao(formulario, 4, "Consultar", Color.Primary, Variant.Filled, submeter: true);
                    // Has no submit flag, so it acts only through its click callback and does not
                    // trigger a search before the reset.
                    RenderizarBotao(formulario, 5, "Limpar", Color.Secondary, Variant.Outlined,
                        aoClicar: EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                    formulario.OpenComponent<MudSpacer>(6);
                    formulario.CloseComponent();
                    RenderizarBotao(formulario, 7, "Nova Conta", Color.Success, Variant.Filled,
                        aoClicar: EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo),
                        icone: IconeAdicionar);
                    formulario.CloseElement();
                }));
                papel.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderizarTabela(RenderTreeBuilder builder)
        {
            builder.OpenRegion(1);
            // MudTable takes Planos as its item source and handles paging itself over the list it
            // receives.
            builder.OpenComponent<MudTable<PlanoFinanceiro>>(0);
            builder.AddComponentParameter(1, "Items", Planos);
            builder.AddComponentParameter(2, "Hover", true);
            builder.AddComponentParameter(3, "Striped", true);
            // Loading is true only while Planos is null; an empty list after loading shows
            // NoRecordsContent instead.
            builder.AddComponentParameter(4, "Loading", Planos == null);
            builder.AddComponentParameter(5, "Elevation", 3);
            builder.AddAttribute(6, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                RenderizarCabecalho(cabecalho, 0, "Código");
                RenderizarCabecalho(cabecalho, 1, "Descrição");
                RenderizarCabecalho(cabecalho, 2, "Tipo");
                RenderizarCabecalho(cabecalho, 3, "Nível");
                RenderizarCabecalho(cabecalho, 4, "Ações", "width: 200px;");
            }));
            // The template runs once per row, with context as that row's entity.
            builder.AddAttribute(7, "RowTemplate", (RenderFragment<PlanoFinanceiro>)(context => linha =>
            {
                // Only synthetic rows ("S") get a bold code; other rows pass an empty style string
                // rather than null.
                RenderizarCelula(linha, 0, "Código", context.Tipo == "S" ? "font-weight: bold;" : "",
                    celula => celula.AddContent(0, context.Codigo));

                RenderizarCelula(linha, 1, "Descrição", null, celula =>
                {
                    celula.OpenElement(0, "div");
                    celula.AddAttribute(1, "class", "d-flex align-center");
                    celula.OpenElement(2, "span");
                    celula.AddAttribute(3, "style", "white-space: pre;");
                    // The indentation text comes from the entity, and white-space: pre keeps its
                    // leading spaces, which would otherwise collapse in HTML.
                    celula.AddContent(4, context.IndentacaoVisual);
                    celula.CloseElement();
                    if (context.Tipo == "S")
                    {
                        RenderizarIcone(celula, 5, IconePasta, Color.Warning);
                        celula.OpenElement(6, "strong");
                        celula.AddContent(7, context.Descricao);
                        celula.CloseElement();
                    }
                    else
                    {
                        RenderizarIcone(celula, 8, IconeArquivo, Color.Info);
                        celula.AddContent(9, context.Descricao);
                    }
                    celula.CloseElement();
                });

                // Any Tipo other than "S" is labelled "Analítica".
                RenderizarCelula(linha, 2, "Tipo", null,
                    celula => celula.AddContent(0, context.Tipo == "S" ? "Sintética" : "Analítica"));

                RenderizarCelula(linha, 3, "Nível", null,
                    celula => celula.AddContent(0, context.Nivel));

                RenderizarCelula(linha, 4, null, null, celula =>
                {
                    // The lambdas capture this row's context, so each row's buttons edit or delete
                    // that specific account.
                    RenderizarBotao(celula, 0, "Editar", Color.Warning, Variant.Filled,
                        aoClicar: EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(context)),
                        tamanho: Size.Small, classe: "mr-2");
                    RenderizarBotao(celula, 1, "Excluir", Color.Error, Variant.Filled,
                        aoClicar: EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(context)),
                        tamanho: Size.Small);
                });
            }));
            builder.AddAttribute(8, "NoRecordsContent", (RenderFragment)(vazio =>
            {
                vazio.OpenComponent<MudText>(0);
                vazio.AddAttribute(1, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhuma estrutura de plano de contas encontrada.")));
                vazio.CloseComponent();
            }));
            builder.AddAttribute(9, "PagerContent", (RenderFragment)(paginacao =>
            {
                // Only the page navigation is shown; the rows-per-page selector is hidden.
                paginacao.OpenComponent<MudTablePager>(0);
                paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
                paginacao.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Has no region of its own; it relies on region 7 opened by BuildRenderTree to isolate its
        /// sequence numbers.
        /// </summary>
        private void RenderizarFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudText>(0);
                papel.AddComponentParameter(1, "Typo", Typo.h5);
                papel.AddComponentParameter(2, "Class", "mb-4");
                // The title follows planoAtual.Id, so the same form shows "Nova Conta" for Id 0
                // and "Editar Conta" otherwise.
                papel.AddAttribute(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, planoAtual.Id == 0 ? "Nova Conta" : "Editar Conta")));
                papel.CloseComponent();

                papel.OpenComponent<EditForm>(4);
                papel.AddComponentParameter(5, "Model", planoAtual);
                papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
                papel.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(contexto => formulario =>
                {
                    // Enforces the Required and MaxLength attributes of FormPlanoFinanceiro;
                    // SalvarAsync runs through OnValidSubmit only when every rule passes.
                    formulario.OpenComponent<DataAnnotationsValidator>(0);
                    formulario.CloseComponent();

                    formulario.OpenComponent<MudGrid>(1);
                    formulario.AddAttribute(2, "ChildContent", (RenderFragment)(grade =>
                    {
                        // The For expression is passed here, unlike in the filter, so validation
                        // messages attach to this field.
                        RenderizarItem(grade, 0, 3, item =>
                            RenderizarCampoTexto(item, "Código da Conta (Ex: 2.1.04)", planoAtual.Codigo, valor => planoAtual.Codigo = valor, () => planoAtual.Codigo));

                        RenderizarItem(grade, 1, 6, item =>
                            RenderizarCampoTexto(item, "Descrição", planoAtual.Descricao, valor => planoAtual.Descricao = valor, () => planoAtual.Descricao));

                        RenderizarItem(grade, 2, 3, item =>
                        {
                            item.OpenComponent<MudNumericField<int>>(0);
                            item.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => planoAtual.Nivel));
                            item.AddComponentParameter(2, "Label", "Nível");
                            item.AddComponentParameter(3, "Variant", Variant.Outlined);
                            item.AddComponentParameter(4, "Min", 1);
                            item.AddComponentParameter(5, "Value", planoAtual.Nivel);
                            item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => planoAtual.Nivel = valor));
                            item.CloseComponent();
                        });

                        RenderizarItem(grade, 3, 4, item =>
                            RenderizarSelecao(item, "Tipo", planoAtual.Tipo, valor => planoAtual.Tipo = valor, opcoes =>
                            {
                                RenderizarOpcao(opcoes, 0, "S", "Sintética (Agrupadora)");
                                RenderizarOpcao(opcoes, 1, "A", "Analítica (Lançamentos)");
                            }, () => planoAtual.Tipo));

                        // The account being edited is left out of its own parent choices. For
                        // example, when editing Id 7, every synthetic account except Id 7 is
                        // listed; for a new entry with Id 0, no account is skipped unless one has
                        // Id 0.
                        RenderizarItem(grade, 4, 8, item =>
                            RenderizarSelecao<int?>(item, "Conta Pai (Hierarquia)", planoAtual.PaiId, valor => planoAtual.PaiId = valor, opcoes =>
                            {
                                // Before ContasSinteticas has loaded, the dropdown renders with no
                                // options instead of failing.
                                if (ContasSinteticas != null)
                                {
                                    foreach (var pai in ContasSinteticas)
                                    {
                                        if (pai.Id != planoAtual.Id)
                                        {
                                            // Every option in the loop uses sequence 0, each
                                            // inside its own region, so the diff matches options
                                            // by their position in the list.
                                            RenderizarOpcao<int?>(opcoes, 0, pai.Id, pai.CodigoDescricao);
                                        }
                                    }
                                }
                            }, limpavel: true));

                        // Passing null for md leaves only xs 12, so the switch gets a full-width
                        // row on every screen size.
                        RenderizarItem(grade, 5, null, item =>
                        {
                            item.OpenComponent<MudSwitch<bool>>(0);
                            item.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => planoAtual.Ativo));
                            item.AddComponentParameter(2, "Color", Color.Primary);
                            item.AddComponentParameter(3, "Label", "Ativo");
                            item.AddComponentParameter(4, "Value", planoAtual.Ativo);
                            item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => planoAtual.Ativo = valor));
                            item.CloseComponent();
                        });
                    }));
                    formulario.CloseComponent();

                    formulario.OpenElement(3, "div");
                    formulario.AddAttribute(4, "class", "mt-6 d-flex gap-2");
                    RenderizarBotao(formulario, 5, "Salvar", Color.Primary, Variant.Filled, submeter: true);
                    RenderizarBotao(formulario, 6, "Cancelar", Color.Default, Variant.Outlined,
                        aoClicar: EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                    formulario.CloseElement();
                }));
                papel.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // ==========================================================================
        // AUXILIARES DE RENDERIZAÇÃO
        // ==========================================================================
        private static void RenderizarItem(RenderTreeBuilder builder, int sequencia, int? md, RenderFragment conteudo)
        {
            // The region lets callers pass their own position as sequencia, while the MudItem
            // inside always uses 0 to 3.
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            // Always full width on extra-small screens; md is added only when a value is supplied.
            builder.AddComponentParameter(1, "xs", 12);
            if (md.HasValue)
            {
                builder.AddComponentParameter(2, "md", md.Value);
            }
            builder.AddAttribute(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The filter calls this without a For expression and with denso set, while the form passes
        /// For so DataAnnotations messages can attach to the field.
        /// </summary>
        private void RenderizarCampoTexto(RenderTreeBuilder builder, string rotulo, string valor, Action<string> definir,
            Expression<Func<string>>? campo = null, bool denso = false)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            // Optional parameters keep fixed sequence numbers even when they are skipped; gaps in
            // the numbering are allowed, and reuse would not be.
            if (campo != null)
            {
                builder.AddComponentParameter(1, "For", campo);
            }
            builder.AddComponentParameter(2, "Label", rotulo);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            if (denso)
            {
                builder.AddComponentParameter(4, "Margin", Margin.Dense);
            }
            builder.AddComponentParameter(5, "Value", valor);
            // An EventCallback created with this as the receiver re-renders the page after the
            // setter runs, so the new value flows back through Value.
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, definir));
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic so that the same helper serves string selects (Tipo) and the nullable int parent
        /// select (PaiId).
        /// </summary>
        private void RenderizarSelecao<T>(RenderTreeBuilder builder, string rotulo, T valor, Action<T> definir, RenderFragment opcoes,
            Expression<Func<T>>? campo = null, bool denso = false, bool limpavel = false)
        {
            builder.OpenComponent<MudSelect<T>>(0);
            if (campo != null)
            {
                builder.AddComponentParameter(1, "For", campo);
            }
            builder.AddComponentParameter(2, "Label", rotulo);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            if (denso)
            {
                builder.AddComponentParameter(4, "Margin", Margin.Dense);
            }
            if (limpavel)
            {
                // A cleared MudSelect reports default(T), which is null for int?, so clearing
                // removes the parent.
                builder.AddComponentParameter(5, "Clearable", true);
            }
            builder.AddComponentParameter(6, "Value", valor);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<T>(this, definir));
            builder.AddAttribute(8, "ChildContent", opcoes);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps each option in a region keyed by sequencia so that several options can sit side by
        /// side in one ChildContent.
        /// </summary>
        private static void RenderizarOpcao<T>(RenderTreeBuilder builder, int sequencia, T valor, string texto)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudSelectItem<T>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every argument after variante is optional, and each one adds a component parameter only
        /// when it is set, so unset options fall back to MudButton's defaults.
        /// </summary>
        private static void RenderizarBotao(RenderTreeBuilder builder, int sequencia, string texto, Color cor, Variant variante,
            EventCallback<MouseEventArgs>? aoClicar = null, bool submeter = false, Size? tamanho = null, string? classe = null, string? icone = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudButton>(0);
            if (submeter)
            {
                // Only buttons marked as submit send the enclosing EditForm; the others keep
                // MudButton's default plain button type and act only through OnClick.
                builder.AddComponentParameter(1, "ButtonType", ButtonType.Submit);
            }
            builder.AddComponentParameter(2, "Color", cor);
            if (tamanho.HasValue)
            {
                builder.AddComponentParameter(3, "Size", tamanho.Value);
            }
            builder.AddComponentParameter(4, "Variant", variante);
            if (aoClicar.HasValue)
            {
                builder.AddComponentParameter(5, "OnClick", aoClicar.Value);
            }
            if (icone != null)
            {
                builder.AddComponentParameter(6, "StartIcon", icone);
            }
            if (classe != null)
            {
                builder.AddComponentParameter(7, "Class", classe);
            }
            // The label text is rendered as child content rather than as a parameter.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Used only by the description column, where it is drawn small, with a right margin,
        /// before the account description.
        /// </summary>
        private static void RenderizarIcone(RenderTreeBuilder builder, int sequencia, string icone, Color cor)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudIcon>(0);
            builder.AddComponentParameter(1, "Icon", icone);
            builder.AddComponentParameter(2, "Color", cor);
            builder.AddComponentParameter(3, "Size", Size.Small);
            builder.AddComponentParameter(4, "Class", "mr-2");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The optional style is used only by the actions header, to fix its width at 200px.
        /// </summary>
        private static void RenderizarCabecalho(RenderTreeBuilder builder, int sequencia, string texto, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
            {
                builder.AddComponentParameter(1, "Style", estilo);
            }
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, texto)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// DataLabel gives the column name that MudTd displays when MudTable stacks cells on narrow
        /// screens; the actions cell passes null and gets no label.
        /// </summary>
        private static void RenderizarCelula(RenderTreeBuilder builder, int sequencia, string? rotulo, string? estilo, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            if (rotulo != null)
            {
                builder.AddComponentParameter(1, "DataLabel", rotulo);
            }
            if (estilo != null)
            {
                builder.AddComponentParameter(2, "Style", estilo);
            }
            builder.AddAttribute(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
