/*
 * Lists, filters, creates, edits and deletes cash accounts on one routed page, with the whole UI
 * built by hand through RenderTreeBuilder and MudBlazor components. BuildRenderTree uses the
 * exibindoFormulario flag to show either the filter panel with the results table or the edit form.
 * Filter and form inputs write straight into the filtro and contaAtual objects through
 * ValueChanged callbacks. Each EventCallback is created with this as receiver, so the page
 * re-renders after every handler finishes. OnInitializedAsync loads the account list and the
 * active titularidades. Search, clear, save and delete each end by replacing Contas with fresh
 * data from ContaCaixaService.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq.Expressions;
using System.Net;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais;

/// <summary>
/// The page is reachable at this path. Being a class rather than a .razor file, it gets its route
/// from this attribute.
/// </summary>
[Route("/contacaixa")]
public class ContaCaixaPage : ComponentBase
{
    /// <summary>
    /// The injected services are set by the framework before OnInitializedAsync runs. The null!
    /// initializers only silence nullable warnings.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private TitularidadeService TitularidadeService { get; set; } = null!;
    [Inject] private ContaCaixaService ContaCaixaService { get; set; } = null!;

    /// <summary>
    /// Contas stays null until the first load finishes, which is what shows the table's loading
    /// state. Every later load replaces the whole list rather than editing it.
    /// </summary>
    private List<ContaCaixa>? Contas;
    /// <summary>
    /// While this is null, the titular select in the form renders only its placeholder option.
    /// </summary>
    private List<Titularidade>? TitularidadesDisponiveis;

    // Variável de controle para exibir ou ocultar o formulário
    private bool exibindoFormulario = false;

    // --- MODELO DE FORMULÁRIO ---
    public class FormContaCaixa
    {
        /// <summary>
        /// An Id of 0 marks a new record. That value chooses the form title, hides the read-only
        /// current-balance field, picks the success message and is sent to the service as is.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The DataAnnotationsValidator inside the form enforces these attributes. The 20 here
        /// matches the MaxLength passed to the text field, so the input cannot exceed what
        /// validation accepts.
        /// </summary>
        [Required(ErrorMessage = "O campo Conta é obrigatório.")]
        [MaxLength(20)]
        public string NumeroConta { get; set; } = string.Empty;

        /// <summary>
        /// The 150 limit is repeated as the MaxLength of the name text field.
        /// </summary>
        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150)]
        public string NomeConta { get; set; } = string.Empty;

        /// <summary>
        /// This field has no validation attribute, and the select's placeholder option sets it to
        /// 0. SalvarAsync therefore rejects 0 itself before calling the service.
        /// </summary>
        public int TitularidadeId { get; set; }
        /// <summary>
        /// Saldo Inicial is editable in the form. SaldoAtual, by contrast, is only displayed.
        /// </summary>
        public decimal SaldoInicial { get; set; }
        /// <summary>
        /// The form never edits this value. It is copied from the entity in Editar and passed back
        /// unchanged in the save command, which leaves it 0 for a new account.
        /// </summary>
        public decimal SaldoAtual { get; set; }
        /// <summary>
        /// The field is nullable so the date picker can be empty. AbrirFormularioNovo pre-fills it
        /// with today's date.
        /// </summary>
        public DateTime? DataInicializacao { get; set; }
        /// <summary>
        /// A new account starts active.
        /// </summary>
        public bool Ativo { get; set; } = true;
    }

    /// <summary>
    /// The filter form has no validator and this class has no annotations, so submitting it always
    /// reaches PesquisarAsync.
    /// </summary>
    public class FiltroContaCaixa
    {
        /// <summary>
        /// An empty string is the cleared state of each text filter.
        /// </summary>
        public string NumeroConta { get; set; } = string.Empty;
        public string NomeConta { get; set; } = string.Empty;
        public string Titularidade { get; set; } = string.Empty;
        public string Status { get; set; } = "Todos";
    }

    /// <summary>
    /// AbrirFormularioNovo and Editar replace this object each time. Edits from a cancelled session
    /// never carry over into the next one.
    /// </summary>
    private FormContaCaixa contaAtual = new();
    /// <summary>
    /// LimparFiltros replaces this object, which resets all four filter values at once.
    /// </summary>
    private FiltroContaCaixa filtro = new();

    // ==========================================
    // RENDERIZAÇÃO
    // ==========================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Blazor diffs renders by sequence number, so each number is a fixed literal per code
        // position. Every nested RenderFragment starts its own sequence space, which is why
        // numbering restarts at 0 inside each lambda.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Contas Caixa")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // Only one branch is rendered at a time. Opening the form removes the table from the tree,
        // and closing it rebuilds the table from the current Contas.
        if (!exibindoFormulario)
        {
            RenderizarFiltro(builder);
            RenderizarTabela(builder);
        }
        else
        {
            RenderizarFormulario(builder);
        }
    }

    /// <summary>
    /// Builds the filter panel. It has three text filters, a status select, and buttons to search,
    /// clear and open the new-account form.
    /// </summary>
    private void RenderizarFiltro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(10);
        builder.AddComponentParameter(11, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(12, "Elevation", 3);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(0);
            papel.AddComponentParameter(1, "Typo", Typo.h6);
            papel.AddComponentParameter(2, "Class", "mb-3");
            papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Filtro de Consulta")));
            papel.CloseComponent();

            papel.OpenComponent<EditForm>(4);
            papel.AddComponentParameter(5, "Model", filtro);
            // This overload takes a parameterless handler, so the EditContext argument is
            // discarded. Because there is no validator, a submit always runs the search.
            papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
            // ChildContent is typed as RenderFragment<EditContext> because EditForm supplies its
            // context. The fields here read filtro directly and do not use the context.
            papel.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<MudGrid>(0);
                form.AddComponentParameter(1, "ChildContent", (RenderFragment)(grade =>
                {
                    // RenderizarItem uses sequencia through sequencia+3, so siblings are spaced by
                    // 10. The third argument is the md column width on medium screens; each item
                    // is always full width (12) on small ones.
                    RenderizarItem(grade, 0, 2, CampoFiltro("Conta (Ex: 0001)", filtro.NumeroConta, valor => filtro.NumeroConta = valor));
                    RenderizarItem(grade, 10, 4, CampoFiltro("Nome da Conta", filtro.NomeConta, valor => filtro.NomeConta = valor));
                    RenderizarItem(grade, 20, 4, CampoFiltro("Titularidade", filtro.Titularidade, valor => filtro.Titularidade = valor));
                    // The status select is inlined rather than going through CampoFiltro, because
                    // it needs a MudSelect with fixed options instead of a text field.
                    RenderizarItem(grade, 30, 2, seletor =>
                    {
                        seletor.OpenComponent<MudSelect<string>>(0);
                        seletor.AddComponentParameter(1, "Label", "Status");
                        seletor.AddComponentParameter(2, "Variant", Variant.Outlined);
                        seletor.AddComponentParameter(3, "Margin", Margin.Dense);
                        seletor.AddComponentParameter(4, "Value", filtro.Status);
                        // Writing filtro.Status triggers a re-render, and the next render passes
                        // the new value back in as Value. That round trip keeps the select in
                        // sync.
                        seletor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Status = valor));
                        seletor.AddComponentParameter(6, "ChildContent", (RenderFragment)(itens =>
                        {
                            RenderizarOpcao(itens, 0, "Todos", "Todos");
                            RenderizarOpcao(itens, 10, "Ativos", "Ativos");
                            RenderizarOpcao(itens, 20, "Inativos", "Inativos");
                        }));
                        seletor.CloseComponent();
                    });
                }));
                form.CloseComponent();

                form.OpenElement(2, "div");
                form.AddAttribute(3, "class", "mt-4 d-flex gap-2");

                form.OpenComponent<MudButton>(4);
                // A Submit-type button submits the EditForm, which in turn calls PesquisarAsync.
                form.AddComponentParameter(5, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(6, "Color", Color.Primary);
                form.AddComponentParameter(7, "Variant", Variant.Filled);
                form.AddComponentParameter(8, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Consultar")));
                form.CloseComponent();

                form.OpenComponent<MudButton>(9);
                form.AddComponentParameter(10, "Color", Color.Secondary);
                form.AddComponentParameter(11, "Variant", Variant.Outlined);
                // Clearing resets the filter and reloads the full list instead of running a
                // filtered search.
                form.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                form.AddComponentParameter(13, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Limpar")));
                form.CloseComponent();

                // The spacer takes the free width of the flex row, pushing the Nova Conta button
                // to the far right.
                form.OpenComponent<MudSpacer>(14);
                form.CloseComponent();

                form.OpenComponent<MudButton>(15);
                form.AddComponentParameter(16, "Color", Color.Success);
                form.AddComponentParameter(17, "Variant", Variant.Filled);
                form.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
                form.AddComponentParameter(19, "StartIcon", Icons.Material.Filled.Add);
                form.AddComponentParameter(20, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Nova Conta")));
                form.CloseComponent();

                form.CloseElement();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the results table over Contas. It has a fixed header, one row per account from
    /// LinhaConta, an empty-state message and a pager.
    /// </summary>
    private void RenderizarTabela(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<ContaCaixa>>(20);
        builder.AddComponentParameter(21, "Items", Contas);
        builder.AddComponentParameter(22, "Hover", true);
        builder.AddComponentParameter(23, "Striped", true);
        // While Contas is null the table shows its loading indicator. An empty list instead shows
        // NoRecordsContent.
        builder.AddComponentParameter(24, "Loading", Contas == null);
        builder.AddComponentParameter(25, "Elevation", 3);
        builder.AddComponentParameter(26, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            RenderizarCabecalho(cabecalho, 0, "Conta");
            RenderizarCabecalho(cabecalho, 10, "Nome");
            RenderizarCabecalho(cabecalho, 20, "Titular");
            RenderizarCabecalho(cabecalho, 30, "Saldo Atual");
            RenderizarCabecalho(cabecalho, 40, "Status");

            cabecalho.OpenComponent<MudTh>(50);
            cabecalho.AddComponentParameter(51, "Style", "width: 200px;");
            cabecalho.AddComponentParameter(52, "ChildContent", (RenderFragment)(celula => celula.AddMarkupContent(0, "Ações")));
            cabecalho.CloseComponent();
        }));
        // LinhaConta is wrapped as a RenderFragment<ContaCaixa>. MudTable calls it once for each
        // item of the page being shown.
        builder.AddComponentParameter(27, "RowTemplate", new RenderFragment<ContaCaixa>(LinhaConta));
        builder.AddComponentParameter(28, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhuma conta caixa encontrada.")));
            vazio.CloseComponent();
        }));
        builder.AddComponentParameter(29, "PagerContent", (RenderFragment)(paginacao =>
        {
            paginacao.OpenComponent<MudTablePager>(0);
            // The pager keeps page navigation but hides the rows-per-page chooser.
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one table row. The cells come in the same order as the header columns. The account
    /// passed in is captured by the closures below, so each row's buttons act on their own account.
    /// </summary>
    private RenderFragment LinhaConta(ContaCaixa context) => linha =>
    {
        RenderizarCelula(linha, 0, "Conta", celula =>
        {
            celula.OpenComponent<MudChip<string>>(0);
            celula.AddComponentParameter(1, "Color", Color.Dark);
            celula.AddComponentParameter(2, "Size", Size.Small);
            celula.AddComponentParameter(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, context.NumeroConta)));
            celula.CloseComponent();
        });

        RenderizarCelula(linha, 10, "Nome", celula => celula.AddContent(0, context.NomeConta));

        // The null-conditional leaves the cell empty when the account has no loaded titular.
        RenderizarCelula(linha, 20, "Titular", celula => celula.AddContent(0, context.Titularidade?.Nome));

        RenderizarCelula(linha, 30, "Saldo Atual", celula =>
        {
            celula.OpenComponent<MudText>(0);
            // Negative balances are shown in the error color and all others in info. Zero counts
            // as non-negative. For example, -50 turns red while 0 and 1234.5 do not.
            celula.AddComponentParameter(1, "Color", context.SaldoAtual < 0 ? Color.Error : Color.Info);
            celula.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto =>
            {
                texto.OpenElement(0, "strong");
                // The pt-BR currency format with two decimals renders 1234.5 as R$ 1.234,50.
                texto.AddContent(1, context.SaldoAtual.ToString("C2", new CultureInfo("pt-BR")));
                texto.CloseElement();
            }));
            celula.CloseComponent();
        });

        RenderizarCelula(linha, 40, "Status", celula =>
        {
            // The two branches use different sequence numbers (0 and 3). When an account flips
            // between active and inactive, the diff then sees a different frame instead of
            // patching the other one.
            if (context.Ativo)
            {
                celula.OpenComponent<MudText>(0);
                celula.AddComponentParameter(1, "Color", Color.Success);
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
        });

        linha.OpenComponent<MudTd>(50);
        linha.AddComponentParameter(51, "ChildContent", (RenderFragment)(acoes =>
        {
            acoes.OpenComponent<MudButton>(0);
            acoes.AddComponentParameter(1, "Color", Color.Warning);
            acoes.AddComponentParameter(2, "Size", Size.Small);
            acoes.AddComponentParameter(3, "Variant", Variant.Filled);
            // The lambda captures this row's account, so Editar fills the form from the right
            // record.
            acoes.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(context)));
            acoes.AddComponentParameter(5, "Class", "mr-2");
            acoes.AddComponentParameter(6, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Editar")));
            acoes.CloseComponent();

            acoes.OpenComponent<MudButton>(7);
            acoes.AddComponentParameter(8, "Color", Color.Error);
            acoes.AddComponentParameter(9, "Size", Size.Small);
            acoes.AddComponentParameter(10, "Variant", Variant.Filled);
            // The handler is async. The EventCallback awaits it, so the page re-renders after the
            // dialogs and any reload finish.
            acoes.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(context)));
            acoes.AddComponentParameter(12, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Excluir")));
            acoes.CloseComponent();
        }));
        linha.CloseComponent();
    };

    /// <summary>
    /// Builds the create/edit form bound to contaAtual. Every input writes straight back into that
    /// object, and a valid submit calls SalvarAsync.
    /// </summary>
    private void RenderizarFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(30);
        builder.AddComponentParameter(31, "Class", "pa-6");
        builder.AddComponentParameter(32, "Elevation", 3);
        builder.AddComponentParameter(33, "ChildContent", (RenderFragment)(papel =>
        {
            papel.OpenComponent<MudText>(0);
            papel.AddComponentParameter(1, "Typo", Typo.h5);
            papel.AddComponentParameter(2, "Class", "mb-4");
            // The title follows the same Id == 0 rule as the save message.
            papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, contaAtual.Id == 0 ? "Nova Conta Caixa" : "Editar Conta Caixa")));
            papel.CloseComponent();

            papel.OpenComponent<EditForm>(4);
            papel.AddComponentParameter(5, "Model", contaAtual);
            papel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            papel.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // With this validator, OnValidSubmit fires only when the Required and MaxLength
                // rules on FormContaCaixa pass. Otherwise the messages appear under the fields
                // that have a For expression.
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();

                form.OpenComponent<MudGrid>(1);
                form.AddComponentParameter(2, "ChildContent", (RenderFragment)(grade =>
                {
                    RenderizarItem(grade, 0, 3, campo =>
                    {
                        campo.OpenComponent<MudTextField<string>>(0);
                        // The For expression ties the field to contaAtual.NumeroConta, which is
                        // how validation messages are routed to this input.
                        campo.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => contaAtual.NumeroConta));
                        campo.AddComponentParameter(2, "Label", "Número da Conta");
                        campo.AddComponentParameter(3, "Variant", Variant.Outlined);
                        campo.AddComponentParameter(4, "MaxLength", 20);
                        campo.AddComponentParameter(5, "Value", contaAtual.NumeroConta);
                        campo.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => contaAtual.NumeroConta = valor));
                        campo.CloseComponent();
                    });

                    RenderizarItem(grade, 10, 9, campo =>
                    {
                        campo.OpenComponent<MudTextField<string>>(0);
                        campo.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => contaAtual.NomeConta));
                        campo.AddComponentParameter(2, "Label", "Nome da Conta (Ex: Caixinha do Escritório)");
                        campo.AddComponentParameter(3, "Variant", Variant.Outlined);
                        campo.AddComponentParameter(4, "MaxLength", 150);
                        campo.AddComponentParameter(5, "Value", contaAtual.NomeConta);
                        campo.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => contaAtual.NomeConta = valor));
                        campo.CloseComponent();
                    });

                    RenderizarItem(grade, 20, 6, campo =>
                    {
                        // This select has no For, so the EditForm never validates TitularidadeId.
                        // SalvarAsync covers that instead.
                        campo.OpenComponent<MudSelect<int>>(0);
                        campo.AddComponentParameter(1, "Label", "Titularidade Responsável");
                        campo.AddComponentParameter(2, "Variant", Variant.Outlined);
                        campo.AddComponentParameter(3, "Value", contaAtual.TitularidadeId);
                        campo.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => contaAtual.TitularidadeId = valor));
                        campo.AddComponentParameter(5, "ChildContent", (RenderFragment)(itens =>
                        {
                            // Value 0 is the placeholder. Choosing it or leaving it selected makes
                            // SalvarAsync refuse to save.
                            RenderizarOpcao(itens, 0, 0, "-- Selecione um Titular --");
                            if (TitularidadesDisponiveis != null)
                            {
                                foreach (var titular in TitularidadesDisponiveis)
                                {
                                    // Each titular becomes an option whose value is its Id and
                                    // whose text is CodigoDescricao.
                                    RenderizarOpcao(itens, 10, titular.Id, titular.CodigoDescricao);
                                }
                            }
                        }));
                        campo.CloseComponent();
                    });

                    RenderizarItem(grade, 30, 3, campo =>
                    {
                        // The picker binds to the nullable DateInicializacao through Date and
                        // DateChanged, so the date can be left empty.
                        campo.OpenComponent<MudDatePicker>(0);
                        campo.AddComponentParameter(1, "Label", "Data de Inicialização");
                        campo.AddComponentParameter(2, "Variant", Variant.Outlined);
                        campo.AddComponentParameter(3, "DateFormat", "dd/MM/yyyy");
                        campo.AddComponentParameter(4, "Date", contaAtual.DataInicializacao);
                        campo.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, valor => contaAtual.DataInicializacao = valor));
                        campo.CloseComponent();
                    });

                    RenderizarItem(grade, 40, 3, campo =>
                    {
                        // The N2 format shows two decimals, and hidden spin buttons leave typing
                        // as the only way to enter the value.
                        campo.OpenComponent<MudNumericField<decimal>>(0);
                        campo.AddComponentParameter(1, "For", (Expression<Func<decimal>>)(() => contaAtual.SaldoInicial));
                        campo.AddComponentParameter(2, "Label", "Saldo Inicial");
                        campo.AddComponentParameter(3, "Variant", Variant.Outlined);
                        campo.AddComponentParameter(4, "Format", "N2");
                        campo.AddComponentParameter(5, "HideSpinButtons", true);
                        campo.AddComponentParameter(6, "Value", contaAtual.SaldoInicial);
                        campo.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor => contaAtual.SaldoInicial = valor));
                        campo.CloseComponent();
                    });

                    // The calculated balance is shown only for existing accounts. It is a
                    // read-only string formatted in pt-BR currency with no ValueChanged, so it
                    // cannot change contaAtual.
                    if (contaAtual.Id != 0)
                    {
                        RenderizarItem(grade, 50, 3, campo =>
                        {
                            campo.OpenComponent<MudTextField<string>>(0);
                            campo.AddComponentParameter(1, "Value", contaAtual.SaldoAtual.ToString("C2", new CultureInfo("pt-BR")));
                            campo.AddComponentParameter(2, "Label", "Saldo Atual (Calculado)");
                            campo.AddComponentParameter(3, "Variant", Variant.Outlined);
                            campo.AddComponentParameter(4, "ReadOnly", true);
                            campo.CloseComponent();
                        });
                    }

                    // Passing null for md skips the md parameter. The switch then keeps full width
                    // on every screen size and sits on its own row.
                    RenderizarItem(grade, 60, null, campo =>
                    {
                        campo.OpenComponent<MudSwitch<bool>>(0);
                        campo.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => contaAtual.Ativo));
                        campo.AddComponentParameter(2, "Color", Color.Primary);
                        campo.AddComponentParameter(3, "Label", "Ativo");
                        campo.AddComponentParameter(4, "Value", contaAtual.Ativo);
                        campo.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => contaAtual.Ativo = valor));
                        campo.CloseComponent();
                    });
                }));
                form.CloseComponent();

                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "mt-6 d-flex gap-2");

                form.OpenComponent<MudButton>(5);
                form.AddComponentParameter(6, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(7, "Color", Color.Primary);
                form.AddComponentParameter(8, "Variant", Variant.Filled);
                form.AddComponentParameter(9, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Salvar")));
                form.CloseComponent();

                form.OpenComponent<MudButton>(10);
                form.AddComponentParameter(11, "Color", Color.Default);
                form.AddComponentParameter(12, "Variant", Variant.Outlined);
                // Cancelling only hides the form. Nothing is saved or reloaded, and the list shows
                // what it held before.
                form.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                form.AddComponentParameter(14, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Cancelar")));
                form.CloseComponent();

                form.CloseElement();
            }));
            papel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a text-field fragment for one filter. valorAtual is read when the fragment is built
    /// during a render, and alterar writes the typed text back into the matching filtro property.
    /// </summary>
    private RenderFragment CampoFiltro(string rotulo, string valorAtual, Action<string> alterar) => campo =>
    {
        campo.OpenComponent<MudTextField<string>>(0);
        campo.AddComponentParameter(1, "Label", rotulo);
        campo.AddComponentParameter(2, "Variant", Variant.Outlined);
        campo.AddComponentParameter(3, "Margin", Margin.Dense);
        campo.AddComponentParameter(4, "Value", valorAtual);
        campo.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        campo.CloseComponent();
    };

    /// <summary>
    /// Places content in a MudItem grid cell, using sequencia through sequencia+3. For example,
    /// sequencia 20 with md 4 emits the MudItem at 20, xs=12 at 21, md=4 at 22 and ChildContent at
    /// 23. When md is null, 22 is just left unused.
    /// </summary>
    private static void RenderizarItem(RenderTreeBuilder builder, int sequencia, int? md, RenderFragment conteudo)
    {
        builder.OpenComponent<MudItem>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "xs", 12);
        if (md.HasValue)
        {
            builder.AddComponentParameter(sequencia + 2, "md", md.Value);
        }
        builder.AddComponentParameter(sequencia + 3, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// Generic over the option value type, so both the string status select and the int titular
    /// select use it. T has to match the enclosing MudSelect&lt;T&gt;.
    /// </summary>
    private static void RenderizarOpcao<T>(RenderTreeBuilder builder, int sequencia, T valor, string texto)
    {
        builder.OpenComponent<MudSelectItem<T>>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "Value", valor);
        builder.AddComponentParameter(sequencia + 2, "ChildContent", (RenderFragment)(item => item.AddContent(0, texto)));
        builder.CloseComponent();
    }

    /// <summary>
    /// A header cell with plain text. It uses sequencia and sequencia+1.
    /// </summary>
    private static void RenderizarCabecalho(RenderTreeBuilder builder, int sequencia, string texto)
    {
        builder.OpenComponent<MudTh>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "ChildContent", (RenderFragment)(celula => celula.AddContent(0, texto)));
        builder.CloseComponent();
    }

    /// <summary>
    /// A body cell that also sets DataLabel, which MudTable shows as the column caption when rows
    /// are stacked on small screens.
    /// </summary>
    private static void RenderizarCelula(RenderTreeBuilder builder, int sequencia, string rotulo, RenderFragment conteudo)
    {
        builder.OpenComponent<MudTd>(sequencia);
        builder.AddComponentParameter(sequencia + 1, "DataLabel", rotulo);
        builder.AddComponentParameter(sequencia + 2, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    // ==========================================
    // CICLO DE VIDA E BUSCA DE DADOS
    // ==========================================
    protected override async Task OnInitializedAsync()
    {
        // The list loads first, then the titularidades. Both awaits run one after the other, and
        // the table leaves its loading state once Contas is set.
        await ObterAsync();

        // Busca as titularidades ativas para preencher o combo no formulário
        TitularidadesDisponiveis = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
    }

    private async Task ObterAsync()
    {
        // Replaces Contas with the unfiltered result from the service. Loading, clearing, saving
        // and deleting all use this.
        Contas = await ContaCaixaService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        Contas = await ContaCaixaService.BuscarFiltradoAsync(filtro.NumeroConta, filtro.NomeConta, filtro.Titularidade, filtro.Status);
    }

    private async Task LimparFiltros()
    {
        // A new filter object clears every field, and the next render shows the emptied inputs.
        filtro = new FiltroContaCaixa();
        await ObterAsync();
    }

    // ==========================================
    // LÓGICA DO FORMULÁRIO (INLINE)
    // ==========================================
    private void AbrirFormularioNovo()
    {
        // The new form has Id 0 and TitularidadeId 0. Until a titular is picked, SalvarAsync
        // refuses to save.
        contaAtual = new FormContaCaixa
        {
            DataInicializacao = DateTime.Today // Pré-preenche com a data de hoje
        };
        exibindoFormulario = true;
    }

    private void Editar(ContaCaixa contaSelecionada)
    {
        // Copies the entity into a separate form object. Typing in the form does not change the
        // row held in Contas, and a cancelled edit leaves the table as it was.
        contaAtual = new FormContaCaixa
        {
            Id = contaSelecionada.Id,
            NumeroConta = contaSelecionada.NumeroConta,
            NomeConta = contaSelecionada.NomeConta,
            TitularidadeId = contaSelecionada.TitularidadeId,
            SaldoInicial = contaSelecionada.SaldoInicial,
            SaldoAtual = contaSelecionada.SaldoAtual,
            DataInicializacao = contaSelecionada.DataInicializacao,
            Ativo = contaSelecionada.Ativo
        };
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        // Only the flag changes. The next render brings the filter and table back with the same
        // Contas.
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // Prevenção de chave estrangeira (FK) inválida
        if (contaAtual.TitularidadeId == 0)
        {
            // Stops before any call to the service and leaves the form open, so the user can pick
            // a titular and submit again.
            Snackbar.Add("Por favor, selecione um titular válido.", Severity.Error);
            return;
        }

        // Read before saving because it decides which success message is shown at the end.
        bool isNovoRegistro = contaAtual.Id == 0;

        // The command carries every form field, including the SaldoAtual that was copied through
        // untouched.
        var command = new SalvarContaCaixaCommand(
            contaAtual.Id,
            contaAtual.NumeroConta,
            contaAtual.NomeConta,
            contaAtual.Ativo,
            contaAtual.TitularidadeId,
            contaAtual.SaldoInicial,
            contaAtual.SaldoAtual,
            contaAtual.DataInicializacao
        );

        // If this call throws, the lines after it do not run: the form stays open, the list is not
        // reloaded and no message appears.
        await ContaCaixaService.SalvarAsync(command);

        // The form is hidden first, then the list is reloaded, so the table that comes back shows
        // the saved data.
        exibindoFormulario = false; // Volta para a grid
        await ObterAsync();

        // The message depends on whether the record was new, using the flag taken before the save.
        Snackbar.Add(isNovoRegistro ? "Conta Caixa cadastrada com sucesso!" : "Conta Caixa editada com sucesso!", Severity.Success);
    }

    // ==========================================
    // EXCLUSÃO INTELIGENTE (Verifica vínculos antes de excluir)
    // ==========================================
    private async Task PrepararExclusaoAsync(ContaCaixa contaSelecionada)
    {
        // Asks the service whether the account has linked records before offering deletion. That
        // decides between a blocking notice and a confirmation dialog.
        bool temVinculos = await ContaCaixaService.PossuiRelacionamentosAsync(contaSelecionada.Id);
        if (temVinculos)
        {
            // The message is passed as a MarkupString, so it is rendered as HTML. The account
            // label is HtmlEncoded first, so characters such as < in it show as text instead of
            // being parsed as tags.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)$"A conta caixa <strong>{WebUtility.HtmlEncode(contaSelecionada.NumeroContaNomeConta)}</strong> não pode ser excluída pois possui transações e lançamentos vinculados.<br/><br/><span class='text-muted small'>Dica: Considere inativar a conta em vez de excluí-la.</span>",
                yesText: "Entendi");
        }
        else
        {
            // ShowMessageBoxAsync returns a nullable bool, so the outcome can be yes, cancel or a
            // null result.
            bool? confirmado = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente a conta caixa {contaSelecionada.NumeroContaNomeConta}?\nEsta ação não poderá ser desfeita e removerá o saldo configurado.",
                yesText: "Sim, Excluir",
                cancelText: "Cancelar");

            // Only an explicit true deletes. A false or null result leaves everything as it was.
            if (confirmado == true)
            {
                // The account is removed, then the list is reloaded so the deleted row disappears,
                // and only then is success reported.
                await ContaCaixaService.RemoverAsync(contaSelecionada.Id);
                await ObterAsync();
                Snackbar.Add("Conta Caixa excluída com sucesso!", Severity.Success);
            }
        }
    }
}
