/*
 * A routed Blazor page that lists, filters, creates, edits and deletes creditor records, building
 * its MudBlazor UI in C# through RenderTreeBuilder calls. Two fields steer rendering: Credores
 * holds the table rows and stays null until the first load finishes, and exibindoFormulario makes
 * BuildRenderTree show either the filter and table or the edit form. Edits go into a separate
 * FormCredor copy in credorAtual, which the form checks against its data-annotation rules before
 * SalvarAsync turns it into a SalvarCredorCommand for CredorService. After a save or a delete, the
 * list is reloaded from CredorService.ObterAsync, and the page re-renders when each event
 * handler's task completes.
 */
using System.Linq.Expressions;
using Horizon.Application.DTOs.Essenciais;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais;

[Route("/credor")]
public class CredorPage : ComponentBase
{
    /// <summary>
    /// SVG path markup passed as the StartIcon string of the "Novo Credor" button.
    /// </summary>
    private const string IconeAdicionar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    /// <summary>
    /// Set by the framework's injection before OnInitializedAsync runs; the null! only quiets the
    /// nullable warning until then.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private CredorService CredorService { get; set; } = null!;
    /// <summary>
    /// Null means the first load has not finished, and RenderizarTabela shows the table's loading
    /// state in that case. An empty list instead shows the "Nenhum credor encontrado." content.
    /// </summary>
    private List<Credor>? Credores;
    /// <summary>
    /// When true, the filter and table are not rendered at all, so the table is rebuilt from
    /// Credores each time the form closes.
    /// </summary>
    private bool exibindoFormulario;
    /// <summary>
    /// AbrirFormularioNovo and Editar replace this with a new instance instead of changing it in
    /// place. Because of that, typing in the form never alters a Credor shown in the table.
    /// </summary>
    private FormCredor credorAtual = new();
    private FiltroCredor filtro = new();
    /// <summary>
    /// In MudBlazor's PatternMask, '*' accepts a letter or digit and '0' accepts only a digit. The
    /// CPF and CNPJ masks therefore take letters or digits, and the phone mask takes digits only.
    /// </summary>
    private PatternMask cpfMask = new("***.***.***-**");
    private PatternMask cnpjMask = new("**.***.***/****-**");
    private PatternMask phoneMask = new("(00) 00000-0000");
    /// <summary>
    /// Form model checked by the DataAnnotationsValidator in RenderizarFormulario. Telefone, Cep
    /// and Observacoes have no input on the form, so their values only pass from Editar through to
    /// SalvarAsync unchanged; for a new record they stay null.
    /// </summary>
    public class FormCredor
    {
        public int Id { get; set; }
        /// <summary>
        /// The Código field also gets Required=true in the form, and GerarProximoCodigoAsync fills
        /// it for new records. A typed value longer than 4 characters fails validation and blocks
        /// SalvarAsync.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "O campo Código é obrigatório.")]
        [System.ComponentModel.DataAnnotations.StringLength(4, ErrorMessage = "O campo Código deve ter no máximo 4 caracteres.")]
        public string Codigo { get; set; } = string.Empty;
        /// <summary>
        /// The form's select offers only "F" and "J". This value also picks the CPF/CNPJ mask and
        /// the zero-filled value written by SalvarAsync when CpfCnpj is blank.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Tipo é obrigatório")]
        public string Tipo { get; set; } = "F";
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "O campo Nome é obrigatório")]
        [System.ComponentModel.DataAnnotations.MaxLength(150)]
        public string Nome { get; set; } = string.Empty;
        /// <summary>
        /// Not required; SalvarAsync fills a blank value. The limit of 18 equals the length of the
        /// filled CNPJ mask (2+1+3+1+3+1+4+1+2), and the filled CPF mask is 14 characters long.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(18)]
        public string CpfCnpj { get; set; } = string.Empty;
        [System.ComponentModel.DataAnnotations.MaxLength(15)]
        public string? RgInscricaoEstadual { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(100)]
        [System.ComponentModel.DataAnnotations.EmailAddress(ErrorMessage = "E-mail invalido")]
        public string? Email { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string? Telefone { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string? Celular { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(9)]
        public string? Cep { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(150)]
        public string? Logradouro { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(10)]
        public string? Numero { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(80)]
        public string? Complemento { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(80)]
        public string? Bairro { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(80)]
        public string? Cidade { get; set; }
        /// <summary>
        /// The UF input also sets MaxLength 2, so typing stops at the same limit this attribute
        /// checks.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        public string? Uf { get; set; }
        /// <summary>
        /// New records start active. Editar overwrites this with the stored value.
        /// </summary>
        public bool Ativo { get; set; } = true;
        public string? Observacoes { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(150)]
        public string? NomeFantasia { get; set; }
    }
    public class FiltroCredor
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string CpfCnpj { get; set; } = string.Empty;
        public string Tipo { get; set; } = "Todos";
    }
    /// <summary>
    /// The two branches use different sequence numbers (6 and 7 versus 8). As a result, the diff
    /// treats the form and the filter/table as different frames and replaces one with the other
    /// when exibindoFormulario flips.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", Texto("Credores"));
        builder.CloseComponent();
        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();
        if (!exibindoFormulario)
        {
            builder.AddContent(6, RenderizarFiltro());
            builder.AddContent(7, RenderizarTabela());
        }
        else
        {
            builder.AddContent(8, RenderizarFormulario());
        }
    }
    /// <summary>
    /// Card with the search form and the buttons for searching, clearing the filter and opening a
    /// new record. Each input writes straight into filtro through its setter lambda.
    /// </summary>
    private RenderFragment RenderizarFiltro() => builder =>
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Typo", Typo.h6);
            paper.AddComponentParameter(2, "Class", "mb-3");
            paper.AddComponentParameter(3, "ChildContent", Texto("Filtro de Consulta"));
            paper.CloseComponent();
            paper.OpenComponent<EditForm>(4);
            paper.AddComponentParameter(5, "Model", filtro);
            // The filter form registers no validator, so EditContext validation finds no messages
            // and every submit reaches PesquisarAsync.
            paper.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
            // The EditContext argument is ignored; the fields are bound through filtro directly.
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
            {
                form.OpenComponent<MudGrid>(0);
                form.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
                {
                    // Column widths 2+4+3+3 fill the 12-column grid on medium screens. On small
                    // screens each item takes the full row through the xs=12 set in Item.
                    Item(grid, 2, CampoTexto("Código", filtro.Codigo, v => filtro.Codigo = v, margem: Margin.Dense));
                    Item(grid, 4, CampoTexto("Nome / Razão Social", filtro.Nome, v => filtro.Nome = v, margem: Margin.Dense));
                    Item(grid, 3, CampoTexto("CPF / CNPJ", filtro.CpfCnpj, v => filtro.CpfCnpj = v,
                        mascara: filtro.Tipo == "J" ? cnpjMask : cpfMask, margem: Margin.Dense));
                    Item(grid, 3, CampoSelecao("Tipo", filtro.Tipo, v => filtro.Tipo = v, null, Margin.Dense,
                        ("Todos", "Todos"), ("F", "Física"), ("J", "Jurídica")));
                }));
                form.CloseComponent();
                form.OpenElement(2, "div");
                form.AddAttribute(3, "class", "mt-4 d-flex gap-2");
                // submit: true makes this button submit the EditForm; Limpar and Novo Credor use
                // OnClick handlers instead.
                Botao(form, "Consultar", Color.Primary, Variant.Filled, submit: true);
                Botao(form, "Limpar", Color.Secondary, Variant.Outlined,
                    onClick: EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                // Spacer inside the flex row that pushes the Novo Credor button to the far end.
                form.OpenComponent<MudSpacer>(4);
                form.CloseComponent();
                Botao(form, "Novo Credor", Color.Success, Variant.Filled,
                    onClick: EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo), icone: IconeAdicionar);
                form.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    };
    /// <summary>
    /// Table over Credores with a fixed header, one row per creditor, an empty-list message and a
    /// pager.
    /// </summary>
    private RenderFragment RenderizarTabela() => builder =>
    {
        builder.OpenComponent<MudTable<Credor>>(0);
        builder.AddComponentParameter(1, "Items", Credores);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Striped", true);
        // True only while Credores is null, which happens before OnInitializedAsync has loaded the
        // list.
        builder.AddComponentParameter(4, "Loading", Credores == null);
        builder.AddComponentParameter(5, "Elevation", 3);
        builder.AddComponentParameter(6, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            Cabecalho(cabecalho, "Código");
            Cabecalho(cabecalho, "Nome");
            Cabecalho(cabecalho, "CPF/CNPJ");
            Cabecalho(cabecalho, "Ações", "width: 200px;");
        }));
        // Each row's lambda captures its own credor, so the Editar and Excluir buttons act on that
        // row's record.
        builder.AddComponentParameter(7, "RowTemplate", (RenderFragment<Credor>)(credor => linha =>
        {
            Celula(linha, "Código", celula =>
            {
                celula.OpenComponent<MudChip<string>>(0);
                celula.AddComponentParameter(1, "Color", (Color?)Color.Dark);
                celula.AddComponentParameter(2, "Size", (Size?)Size.Small);
                celula.AddComponentParameter(3, "ChildContent", Texto(credor.Codigo));
                celula.CloseComponent();
            });
            Celula(linha, "Nome", Texto(credor.Nome));
            Celula(linha, "CPF/CNPJ", Texto(credor.CpfCnpj));
            // Passing null leaves the actions cell without a DataLabel, matching its unlabeled
            // use.
            Celula(linha, null, celula =>
            {
                Botao(celula, "Editar", Color.Warning, Variant.Filled,
                    onClick: EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(credor)),
                    tamanho: Size.Small, classe: "mr-2");
                Botao(celula, "Excluir", Color.Error, Variant.Filled,
                    onClick: EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(credor)),
                    tamanho: Size.Small);
            });
        }));
        builder.AddComponentParameter(8, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "ChildContent", Texto("Nenhum credor encontrado."));
            vazio.CloseComponent();
        }));
        builder.AddComponentParameter(9, "PagerContent", (RenderFragment)(paginacao =>
        {
            paginacao.OpenComponent<MudTablePager>(0);
            // Keeps the page navigation but removes the rows-per-page selector.
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    };
    /// <summary>
    /// Edit form bound to credorAtual. It serves both new and existing records, with the title and
    /// later the success message chosen by whether Id is 0.
    /// </summary>
    private RenderFragment RenderizarFormulario() => builder =>
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Typo", Typo.h5);
            paper.AddComponentParameter(2, "Class", "mb-4");
            // Id 0 marks a record not yet saved, as set by AbrirFormularioNovo; Editar copies a
            // stored Id.
            paper.AddComponentParameter(3, "ChildContent", Texto(credorAtual.Id == 0 ? "Novo Credor" : "Editar Credor"));
            paper.CloseComponent();
            paper.OpenComponent<EditForm>(4);
            paper.AddComponentParameter(5, "Model", credorAtual);
            paper.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
            {
                // Runs the FormCredor attributes on submit, so OnValidSubmit, and with it
                // SalvarAsync, fires only when they all pass.
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();
                form.OpenComponent<MudGrid>(1);
                form.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
                {
                    // Widths on medium screens: Código 3 + Tipo 3 + the empty item 6 make 12,
                    // which pushes Nome to the next row.
                    Item(grid, 3, CampoTexto("Código", credorAtual.Codigo, v => credorAtual.Codigo = v,
                        campo: () => credorAtual.Codigo, obrigatorio: true));
                    Item(grid, 3, CampoSelecao("Tipo", credorAtual.Tipo, v => credorAtual.Tipo = v, () => credorAtual.Tipo, null,
                        ("F", "Física"), ("J", "Jurídica")));
                    // Empty 6-column item that only fills out the first row.
                    Item(grid, 6, null);
                    Item(grid, 8, CampoTexto("Nome / Razão Social", credorAtual.Nome, v => credorAtual.Nome = v,
                        campo: () => credorAtual.Nome));
                    // Nome 8 + CPF/CNPJ 4 fill one row. The mask follows credorAtual.Tipo, so
                    // picking "J" in Tipo re-renders the field with the CNPJ mask.
                    Item(grid, 4, CampoTexto("CPF / CNPJ", credorAtual.CpfCnpj, v => credorAtual.CpfCnpj = v,
                        campo: () => credorAtual.CpfCnpj, mascara: credorAtual.Tipo == "J" ? cnpjMask : cpfMask));
                    // The ! only fits the nullable property to Expression<Func<string>>; a null
                    // value still reaches the field through the valor argument.
                    Item(grid, 6, CampoTexto("Nome Fantasia / Apelido", credorAtual.NomeFantasia, v => credorAtual.NomeFantasia = v,
                        campo: () => credorAtual.NomeFantasia!));
                    Item(grid, 6, CampoTexto("RG / IE", credorAtual.RgInscricaoEstadual, v => credorAtual.RgInscricaoEstadual = v,
                        campo: () => credorAtual.RgInscricaoEstadual!));
                    Item(grid, 6, CampoTexto("E-mail", credorAtual.Email, v => credorAtual.Email = v,
                        campo: () => credorAtual.Email!));
                    Item(grid, 6, CampoTexto("Celular", credorAtual.Celular, v => credorAtual.Celular = v,
                        campo: () => credorAtual.Celular!, mascara: phoneMask));
                    Item(grid, 10, CampoTexto("Endereço (Logradouro)", credorAtual.Logradouro, v => credorAtual.Logradouro = v,
                        campo: () => credorAtual.Logradouro!));
                    Item(grid, 2, CampoTexto("Número", credorAtual.Numero, v => credorAtual.Numero = v,
                        campo: () => credorAtual.Numero!));
                    // With no md value, Complemento keeps the xs width of 12 at every size.
                    Item(grid, null, CampoTexto("Complemento", credorAtual.Complemento, v => credorAtual.Complemento = v,
                        campo: () => credorAtual.Complemento!));
                    Item(grid, 4, CampoTexto("Bairro", credorAtual.Bairro, v => credorAtual.Bairro = v,
                        campo: () => credorAtual.Bairro!));
                    Item(grid, 4, CampoTexto("Cidade", credorAtual.Cidade, v => credorAtual.Cidade = v,
                        campo: () => credorAtual.Cidade!));
                    // Bairro, Cidade and UF take 4 columns each, filling one row.
                    Item(grid, 4, CampoTexto("UF", credorAtual.Uf, v => credorAtual.Uf = v,
                        campo: () => credorAtual.Uf!, maxLength: 2));
                    Item(grid, null, interruptor =>
                    {
                        interruptor.OpenComponent<MudSwitch<bool>>(0);
                        // For ties the switch to credorAtual.Ativo in the EditContext, while Value
                        // and ValueChanged carry the actual reading and writing.
                        interruptor.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => credorAtual.Ativo));
                        interruptor.AddComponentParameter(2, "Color", Color.Primary);
                        interruptor.AddComponentParameter(3, "Label", "Ativo");
                        interruptor.AddComponentParameter(4, "Value", credorAtual.Ativo);
                        interruptor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => credorAtual.Ativo = v));
                        interruptor.CloseComponent();
                    });
                }));
                form.CloseComponent();
                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "mt-6 d-flex gap-2");
                Botao(form, "Salvar", Color.Primary, Variant.Filled, submit: true);
                // Cancelar only hides the form. The discarded credorAtual is replaced the next
                // time the form opens, and Credores is not reloaded.
                Botao(form, "Cancelar", Color.Default, Variant.Outlined,
                    onClick: EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                form.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    };
    /// <summary>
    /// Wraps a string as a render fragment; AddContent renders it as text, not markup.
    /// </summary>
    private static RenderFragment Texto(string? texto) => builder => builder.AddContent(0, texto);
    /// <summary>
    /// Always sets xs=12 and adds md and ChildContent only when given. A null md keeps the item
    /// full width at all sizes, and null content leaves an empty grid cell.
    /// </summary>
    private static void Item(RenderTreeBuilder builder, int? md, RenderFragment? conteudo)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        if (md.HasValue)
        {
            builder.AddComponentParameter(2, "md", md.Value);
        }
        if (conteudo != null)
        {
            builder.AddComponentParameter(3, "ChildContent", conteudo);
        }
        builder.CloseComponent();
    }
    /// <summary>
    /// A null estilo adds no Style parameter. Only the Ações column passes one, to fix its width.
    /// </summary>
    private static void Cabecalho(RenderTreeBuilder builder, string texto, string? estilo = null)
    {
        builder.OpenComponent<MudTh>(0);
        if (estilo != null)
        {
            builder.AddComponentParameter(1, "Style", estilo);
        }
        builder.AddComponentParameter(2, "ChildContent", Texto(texto));
        builder.CloseComponent();
    }
    /// <summary>
    /// Adds DataLabel only when rotulo is non-null, so callers can leave a cell unlabeled.
    /// </summary>
    private static void Celula(RenderTreeBuilder builder, string? rotulo, RenderFragment conteudo)
    {
        builder.OpenComponent<MudTd>(0);
        if (rotulo != null)
        {
            builder.AddComponentParameter(1, "DataLabel", rotulo);
        }
        builder.AddComponentParameter(2, "ChildContent", conteudo);
        builder.CloseComponent();
    }
    /// <summary>
    /// Builds a MudButton and adds each optional parameter only when supplied. Every parameter
    /// keeps a fixed sequence number whether or not earlier ones were skipped.
    /// </summary>
    private static void Botao(RenderTreeBuilder builder, string texto, Color cor, Variant variante,
        EventCallback<MouseEventArgs>? onClick = null, bool submit = false, Size? tamanho = null,
        string? classe = null, string? icone = null)
    {
        builder.OpenComponent<MudButton>(0);
        // Without this, the button keeps MudButton's default type and clicking it does not submit
        // the enclosing EditForm.
        if (submit)
        {
            builder.AddComponentParameter(1, "ButtonType", ButtonType.Submit);
        }
        builder.AddComponentParameter(2, "Color", cor);
        if (tamanho.HasValue)
        {
            builder.AddComponentParameter(3, "Size", tamanho.Value);
        }
        builder.AddComponentParameter(4, "Variant", variante);
        if (onClick.HasValue)
        {
            builder.AddComponentParameter(5, "OnClick", onClick.Value);
        }
        if (icone != null)
        {
            builder.AddComponentParameter(6, "StartIcon", icone);
        }
        if (classe != null)
        {
            builder.AddComponentParameter(7, "Class", classe);
        }
        builder.AddComponentParameter(8, "ChildContent", Texto(texto));
        builder.CloseComponent();
    }
    /// <summary>
    /// Builds an outlined MudTextField&lt;string&gt; and adds For, Mask, Margin, Required and
    /// MaxLength only when supplied. For links the field to the EditContext so the form can show
    /// that property's validation message.
    /// </summary>
    private RenderFragment CampoTexto(string rotulo, string? valor, Action<string> alterar,
        Expression<Func<string>>? campo = null, IMask? mascara = null, Margin? margem = null,
        bool obrigatorio = false, int? maxLength = null) => builder =>
    {
        builder.OpenComponent<MudTextField<string>>(0);
        if (campo != null)
        {
            builder.AddComponentParameter(1, "For", campo);
        }
        builder.AddComponentParameter(2, "Label", rotulo);
        if (mascara != null)
        {
            builder.AddComponentParameter(3, "Mask", mascara);
        }
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        if (margem.HasValue)
        {
            builder.AddComponentParameter(5, "Margin", margem.Value);
        }
        if (obrigatorio)
        {
            builder.AddComponentParameter(6, "Required", true);
        }
        if (maxLength.HasValue)
        {
            builder.AddComponentParameter(7, "MaxLength", maxLength.Value);
        }
        // Value shows the current model value, and ValueChanged runs alterar to write each edit
        // back. Creating the callback with this makes the page re-render after each change.
        builder.AddComponentParameter(8, "Value", valor);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    };
    /// <summary>
    /// Builds an outlined MudSelect&lt;string&gt; whose items come from opcoes in the order given.
    /// Selection flows back through alterar in the same way as in CampoTexto.
    /// </summary>
    private RenderFragment CampoSelecao(string rotulo, string valor, Action<string> alterar,
        Expression<Func<string>>? campo, Margin? margem, params (string Valor, string Texto)[] opcoes) => builder =>
    {
        builder.OpenComponent<MudSelect<string>>(0);
        if (campo != null)
        {
            builder.AddComponentParameter(1, "For", campo);
        }
        builder.AddComponentParameter(2, "Label", rotulo);
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        if (margem.HasValue)
        {
            builder.AddComponentParameter(4, "Margin", margem.Value);
        }
        builder.AddComponentParameter(5, "Value", valor);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(itens =>
        {
            // Each tuple gives the stored value and its display text; for example, ("J",
            // "Jurídica") stores "J" and shows "Jurídica".
            foreach (var opcao in opcoes)
            {
                itens.OpenComponent<MudSelectItem<string>>(0);
                itens.AddComponentParameter(1, "Value", opcao.Valor);
                itens.AddComponentParameter(2, "ChildContent", Texto(opcao.Texto));
                itens.CloseComponent();
            }
        }));
        builder.CloseComponent();
    };
    /// <summary>
    /// Loads the full list once; until it finishes, Credores is null and the table shows its
    /// loading state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }
    private async Task ObterAsync()
    {
        Credores = await CredorService.ObterAsync();
    }
    private async Task PesquisarAsync()
    {
        Credores = await CredorService.BuscarFiltradoAsync(
            filtro.Codigo,
            filtro.Nome,
            filtro.CpfCnpj,
            "Todos",
            filtro.Tipo
        );
    }
    /// <summary>
    /// Resets every filter value to its default and reloads the full list.
    /// </summary>
    private async Task LimparFiltros()
    {
        filtro = new FiltroCredor();
        await ObterAsync();
    }
    /// <summary>
    /// Fills the code from GerarProximoCodigoAsync before showing the form. If that call throws,
    /// exibindoFormulario stays false and the table remains visible.
    /// </summary>
    private async Task AbrirFormularioNovo()
    {
        credorAtual = new FormCredor();
        var formulario = credorAtual;
        formulario.Codigo = await CredorService.GerarProximoCodigoAsync();
        exibindoFormulario = true;
    }
    /// <summary>
    /// Copies every field of the selected Credor into a new FormCredor, including the fields with
    /// no input on the form. Changes therefore stay apart from the listed entity until SalvarAsync
    /// stores them and the list reloads.
    /// </summary>
    private void Editar(Credor credorSelecionado)
    {
        credorAtual = new FormCredor
        {
            Id = credorSelecionado.Id,
            Codigo = credorSelecionado.Codigo,
            Nome = credorSelecionado.Nome,
            Email = credorSelecionado.Email,
            Telefone = credorSelecionado.Telefone,
            CpfCnpj = credorSelecionado.CpfCnpj,
            Tipo = credorSelecionado.Tipo,
            Ativo = credorSelecionado.Ativo,
            NomeFantasia = credorSelecionado.NomeFantasia,
            RgInscricaoEstadual = credorSelecionado.RgInscricaoEstadual,
            Celular = credorSelecionado.Celular,
            Cep = credorSelecionado.Cep,
            Logradouro = credorSelecionado.Logradouro,
            Numero = credorSelecionado.Numero,
            Complemento = credorSelecionado.Complemento,
            Bairro = credorSelecionado.Bairro,
            Cidade = credorSelecionado.Cidade,
            Uf = credorSelecionado.Uf,
            Observacoes = credorSelecionado.Observacoes
        };
        exibindoFormulario = true;
    }
    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }
    /// <summary>
    /// Reached only through OnValidSubmit, after the data-annotation checks pass. A non-zero Id is
    /// sent with the command along with all form fields.
    /// </summary>
    private async Task SalvarAsync()
    {
        // Read before saving, so the success message reflects whether the record was new when
        // Salvar was pressed.
        bool isNovoRegistro = credorAtual.Id == 0;
        if (string.IsNullOrWhiteSpace(credorAtual.CpfCnpj))
        {
            // Writes a zero-filled value formatted for the chosen Tipo into credorAtual itself. If
            // the save then fails, the form keeps showing this value.
            credorAtual.CpfCnpj = credorAtual.Tipo == "J" ? "00.000.000/0001-00" : "000.000.000-00";
        }
        var command = new SalvarCredorCommand(
            Id: credorAtual.Id,
            Codigo: credorAtual.Codigo,
            Tipo: credorAtual.Tipo,
            Nome: credorAtual.Nome,
            CpfCnpj: credorAtual.CpfCnpj,
            RgInscricaoEstadual: credorAtual.RgInscricaoEstadual,
            Email: credorAtual.Email,
            Telefone: credorAtual.Telefone,
            Celular: credorAtual.Celular,
            Cep: credorAtual.Cep,
            Logradouro: credorAtual.Logradouro,
            Numero: credorAtual.Numero,
            Complemento: credorAtual.Complemento,
            Bairro: credorAtual.Bairro,
            Cidade: credorAtual.Cidade,
            Uf: credorAtual.Uf,
            Ativo: credorAtual.Ativo,
            Observacoes: credorAtual.Observacoes,
            NomeFantasia: credorAtual.NomeFantasia
        );
        // If this throws, the steps below are skipped: the form stays open, the list is not
        // reloaded and no success message appears.
        await CredorService.SalvarAsync(command);
        exibindoFormulario = false;
        // Reloads with ObterAsync rather than the filtered search, so the table shows the full
        // list even though filtro keeps its values.
        await ObterAsync();
        Snackbar.Add(isNovoRegistro ? "Cadastro realizado com sucesso!" : "Cadastro editado com sucesso!", Severity.Success);
    }
    /// <summary>
    /// Checks for linked records first and, if any exist, only shows a notice. Otherwise it asks
    /// for confirmation, and on confirm it deletes the record, reloads the list and shows a success
    /// message.
    /// </summary>
    private async Task PrepararExclusaoAsync(Credor credorSelecionado)
    {
        bool existemRelacionamentos = await CredorService.PossuiRelacionamentosAsync(credorSelecionado.Id);
        if (existemRelacionamentos)
        {
            // The body is a MarkupString rendered as HTML, so the creditor's name is HTML-encoded
            // before being inserted. The dialog's result is not used.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)$"O credor <strong>{System.Net.WebUtility.HtmlEncode(credorSelecionado.Nome)}</strong> não pode ser excluído pois possui vínculos financeiros ou registros associados no sistema.<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>",
                yesText: "Entendi");
            return;
        }
        // This message is a plain string, so the name appears as text. ShowMessageBoxAsync returns
        // true for the yes button and false or null when the dialog is cancelled or closed.
        bool? result = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente o credor {credorSelecionado.Nome}?\nEsta ação não poderá ser desfeita.",
            yesText: "Sim, Excluir", cancelText: "Cancelar");
        // Only an explicit true deletes, so closing the dialog leaves the record and the list as
        // they were.
        if (result == true)
        {
            await CredorService.RemoverAsync(credorSelecionado.Id);
            await ObterAsync();
            Snackbar.Add("Cadastro excluído com sucesso!", Severity.Success);
        }
    }
}
