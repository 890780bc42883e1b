/*
 * A Blazor page at /cliente that lists clients, filters them, and creates, edits or deletes them
 * through ClienteService. It builds its whole interface by hand in BuildRenderTree from MudBlazor
 * components rather than Razor markup. One flag, exibindoFormulario, switches between the
 * filter-plus-table view and the edit form. The filter and form models are plain fields bound
 * two-way through Value/ValueChanged pairs. Event handlers reload Clientes, replace the form model
 * or flip the flag, and each EventCallback created with this makes the component re-render after
 * its handler finishes. Small helpers wrap each repeated piece in its own region so sequence
 * numbers stay stable.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Essenciais;

/// <summary>
/// Routing is declared by attribute because the component is a plain class with no markup file;
/// ComponentBase supplies the lifecycle and the re-render after events.
/// </summary>
[Route("/cliente")]
public class ClientePage : ComponentBase
{
    /// <summary>
    /// The framework injects these after construction, so default! only silences nullable warnings;
    /// they are set by the time OnInitializedAsync runs.
    /// </summary>
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private Application.Services.Essenciais.ClienteService ClienteService { get; set; } = default!;

    /// <summary>
    /// Null means not loaded yet: RenderizarTabela passes Clientes == null as Loading, so the table
    /// shows its loading state until the first ObterAsync completes. Each load replaces the whole
    /// list.
    /// </summary>
    private List<Domain.Entities.Essenciais.Cliente>? Clientes;
    /// <summary>
    /// The model bound to the edit form. A new instance is built each time the form opens, so
    /// typing into the form never changes the entity object shown in the table.
    /// </summary>
    private FormCliente clienteAtual = new();
    private FiltroCliente filtro = new();
    /// <summary>
    /// False shows filter and table, true shows only the form. AbrirFormularioNovo and Editar set
    /// it; CancelarEdicao and a completed SalvarAsync clear it.
    /// </summary>
    private bool exibindoFormulario = false;

    PatternMask cpfMask = new PatternMask("***.***.***-**");
    PatternMask cnpjMask = new PatternMask("**.***.***/****-**");
    /// <summary>
    /// Every position is a digit, so a full entry holds 11 digits: 2 in the parentheses, then 5 and
    /// 4.
    /// </summary>
    PatternMask phoneMask = new PatternMask("(00) 00000-0000");

    /// <summary>
    /// Raw SVG path markup in the same string form as MudBlazor's icon constants, passed as
    /// StartIcon of the Novo Cliente button.
    /// </summary>
    private const string IconeAdicionar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

    /// <summary>
    /// Sequence numbers must be constants tied to source position, because the renderer's diff
    /// matches frames across renders by them. The two branches use distinct regions 6, 7 and 8, and
    /// each helper opens its own region so nested builders can restart at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", Texto("Clientes"));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.AddComponentParameter(5, "Class", "mb-4");
        builder.CloseComponent();

        // Only one branch renders at a time, so switching discards the other subtree; when the
        // form closes, the filter inputs are rebuilt from filtro and the table from Clientes.
        if (!exibindoFormulario)
        {
            builder.OpenRegion(6);
            RenderizarFiltro(builder);
            builder.CloseRegion();

            builder.OpenRegion(7);
            RenderizarTabela(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(8);
            RenderizarFormulario(builder);
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// The filter card is an EditForm over filtro with no DataAnnotationsValidator, so
    /// OnValidSubmit fires on every submit and runs PesquisarAsync.
    /// </summary>
    private void RenderizarFiltro(RenderTreeBuilder builder)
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
            paper.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
            // EditForm takes ChildContent as RenderFragment<EditContext>; context is unused
            // because the fields bind straight to filtro.
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<MudGrid>(0);
                form.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
                {
                    // Item takes sequence, xs width and md width. Here 2+4+3+3 fill the 12 columns
                    // at md and up, while on small screens each field takes a whole row.
                    Item(grid, 0, 12, 2, campo => CampoTexto(campo, "Código", filtro.Codigo, valor => filtro.Codigo = valor, denso: true));
                    Item(grid, 1, 12, 4, campo => CampoTexto(campo, "Nome / Razão Social", filtro.Nome, valor => filtro.Nome = valor, denso: true));
                    // The mask is picked at render time from filtro.Tipo, so changing the Tipo
                    // selector re-renders this field with the other mask.
                    Item(grid, 2, 12, 3, campo => CampoTexto(campo, "CPF / CNPJ", filtro.CpfCnpj, valor => filtro.CpfCnpj = valor, mascara: filtro.Tipo == "J" ? cnpjMask : cpfMask, denso: true));
                    Item(grid, 3, 12, 3, campo => SeletorTipo(campo, filtro.Tipo, valor => filtro.Tipo = valor, null, denso: true, incluirTodos: true));
                }));
                form.CloseComponent();

                // The button row lies outside the grid but still inside the EditForm, so the
                // Submit button triggers the form's OnValidSubmit.
                form.OpenElement(2, "div");
                form.AddAttribute(3, "class", "mt-4 d-flex gap-2");

                form.OpenComponent<MudButton>(4);
                form.AddComponentParameter(5, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(6, "Color", Color.Primary);
                form.AddComponentParameter(7, "Variant", Variant.Filled);
                form.AddComponentParameter(8, "ChildContent", Texto("Consultar"));
                form.CloseComponent();

                // Limpar acts through OnClick and LimparFiltros rather than submitting the form.
                form.OpenComponent<MudButton>(9);
                form.AddComponentParameter(10, "Color", Color.Secondary);
                form.AddComponentParameter(11, "Variant", Variant.Outlined);
                form.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                form.AddComponentParameter(13, "ChildContent", Texto("Limpar"));
                form.CloseComponent();

                // MudSpacer takes the free space in the flex row, pushing Novo Cliente to the far
                // end.
                form.OpenComponent<MudSpacer>(14);
                form.CloseComponent();

                form.OpenComponent<MudButton>(15);
                form.AddComponentParameter(16, "Color", Color.Success);
                form.AddComponentParameter(17, "Variant", Variant.Filled);
                form.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
                form.AddComponentParameter(19, "StartIcon", IconeAdicionar);
                form.AddComponentParameter(20, "ChildContent", Texto("Novo Cliente"));
                form.CloseComponent();

                form.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// MudTable pages the in-memory Clientes list itself; the pager below hides the rows-per-page
    /// selector.
    /// </summary>
    private void RenderizarTabela(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<Domain.Entities.Essenciais.Cliente>>(0);
        builder.AddComponentParameter(1, "Items", Clientes);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Striped", true);
        builder.AddComponentParameter(4, "Loading", Clientes == null);
        builder.AddComponentParameter(5, "Elevation", 3);
        builder.AddComponentParameter(6, "HeaderContent", (RenderFragment)(cabecalho =>
        {
            Cabecalho(cabecalho, 0, "Código");
            Cabecalho(cabecalho, 1, "Nome");
            Cabecalho(cabecalho, 2, "CPF/CNPJ");
            // Only the actions column gets a fixed width, through Cabecalho's optional estilo.
            Cabecalho(cabecalho, 3, "Ações", "width: 200px;");
        }));
        // RowTemplate runs once per item, and the lambdas below capture that row's cliente, so
        // each row's buttons act on their own record.
        builder.AddComponentParameter(7, "RowTemplate", (RenderFragment<Domain.Entities.Essenciais.Cliente>)(cliente => linha =>
        {
            linha.OpenComponent<MudTd>(0);
            // DataLabel is the caption MudTable shows beside a cell when it stacks rows on narrow
            // screens.
            linha.AddComponentParameter(1, "DataLabel", "Código");
            linha.AddComponentParameter(2, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudChip<string>>(0);
                celula.AddComponentParameter(1, "Color", Color.Dark);
                celula.AddComponentParameter(2, "Size", Size.Small);
                celula.AddComponentParameter(3, "ChildContent", Texto(cliente.Codigo));
                celula.CloseComponent();
            }));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(3);
            linha.AddComponentParameter(4, "DataLabel", "Nome");
            linha.AddComponentParameter(5, "ChildContent", Texto(cliente.Nome));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(6);
            linha.AddComponentParameter(7, "DataLabel", "CPF/CNPJ");
            linha.AddComponentParameter(8, "ChildContent", Texto(cliente.CpfCnpj));
            linha.CloseComponent();

            linha.OpenComponent<MudTd>(9);
            linha.AddComponentParameter(10, "ChildContent", (RenderFragment)(celula =>
            {
                celula.OpenComponent<MudButton>(0);
                celula.AddComponentParameter(1, "Color", Color.Warning);
                celula.AddComponentParameter(2, "Size", Size.Small);
                celula.AddComponentParameter(3, "Variant", Variant.Filled);
                // Editar copies the entity into a new FormCliente, so leaving the form with
                // Cancelar leaves this row as it was.
                celula.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(cliente)));
                celula.AddComponentParameter(5, "Class", "mr-2");
                celula.AddComponentParameter(6, "ChildContent", Texto("Editar"));
                celula.CloseComponent();

                celula.OpenComponent<MudButton>(7);
                celula.AddComponentParameter(8, "Color", Color.Error);
                celula.AddComponentParameter(9, "Size", Size.Small);
                celula.AddComponentParameter(10, "Variant", Variant.Filled);
                // Deletion goes through PrepararExclusaoAsync, which checks for related records
                // and asks for confirmation before anything is removed.
                celula.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(cliente)));
                celula.AddComponentParameter(12, "ChildContent", Texto("Excluir"));
                celula.CloseComponent();
            }));
            linha.CloseComponent();
        }));
        // Shown when the loaded list has no items, for example after a search that matches
        // nothing.
        builder.AddComponentParameter(8, "NoRecordsContent", (RenderFragment)(vazio =>
        {
            vazio.OpenComponent<MudText>(0);
            vazio.AddComponentParameter(1, "ChildContent", Texto("Nenhum cliente encontrado."));
            vazio.CloseComponent();
        }));
        builder.AddComponentParameter(9, "PagerContent", (RenderFragment)(paginacao =>
        {
            paginacao.OpenComponent<MudTablePager>(0);
            paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
            paginacao.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The form card binds clienteAtual. Its DataAnnotationsValidator enforces FormCliente's
    /// attributes, so SalvarAsync runs only when Codigo, Tipo and Nome are filled and the length
    /// and e-mail rules pass.
    /// </summary>
    private void RenderizarFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "pa-6");
        builder.AddComponentParameter(2, "Elevation", 3);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Typo", Typo.h5);
            paper.AddComponentParameter(2, "Class", "mb-4");
            // Id 0 marks a record not yet stored: AbrirFormularioNovo leaves Id at its default,
            // while Editar copies the stored Id.
            paper.AddComponentParameter(3, "ChildContent", Texto(clienteAtual.Id == 0 ? "Novo Cliente" : "Editar Cliente"));
            paper.CloseComponent();

            paper.OpenComponent<EditForm>(4);
            paper.AddComponentParameter(5, "Model", clienteAtual);
            paper.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();

                form.OpenComponent<MudGrid>(1);
                form.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
                {
                    // Código is read-only here. A new record gets it from GerarProximoCodigoAsync,
                    // an edit keeps the stored one. The For expression ties the field to
                    // validation messages for that property.
                    Item(grid, 0, 12, 3, campo => CampoTexto(campo, "Código", clienteAtual.Codigo, valor => clienteAtual.Codigo = valor, () => clienteAtual.Codigo, somenteLeitura: true));
                    Item(grid, 1, 12, 3, campo => SeletorTipo(campo, clienteAtual.Tipo, valor => clienteAtual.Tipo = valor, () => clienteAtual.Tipo, denso: false, incluirTodos: false));
                    // An empty md-6 item completes the 12 columns (3+3+6), so Nome starts a new
                    // row at md widths.
                    Item(grid, 2, 12, 6, null);

                    Item(grid, 3, 12, 8, campo => CampoTexto(campo, "Nome / Razão Social", clienteAtual.Nome, valor => clienteAtual.Nome = valor, () => clienteAtual.Nome));
                    // The mask follows clienteAtual.Tipo, so switching Tipo re-renders this field
                    // with the CPF or CNPJ pattern.
                    Item(grid, 4, 12, 4, campo => CampoTexto(campo, "CPF / CNPJ", clienteAtual.CpfCnpj, valor => clienteAtual.CpfCnpj = valor, () => clienteAtual.CpfCnpj, mascara: clienteAtual.Tipo == "J" ? cnpjMask : cpfMask));

                    Item(grid, 5, 12, 6, campo => CampoTexto(campo, "Nome Fantasia / Apelido", clienteAtual.NomeFantasia, valor => clienteAtual.NomeFantasia = valor, () => clienteAtual.NomeFantasia));
                    Item(grid, 6, 12, 6, campo => CampoTexto(campo, "RG / IE", clienteAtual.RgInscricaoEstadual, valor => clienteAtual.RgInscricaoEstadual = valor, () => clienteAtual.RgInscricaoEstadual));

                    Item(grid, 7, 12, 6, campo => CampoTexto(campo, "E-mail", clienteAtual.Email, valor => clienteAtual.Email = valor, () => clienteAtual.Email));
                    Item(grid, 8, 12, 6, campo => CampoTexto(campo, "Celular", clienteAtual.Celular, valor => clienteAtual.Celular = valor, () => clienteAtual.Celular, mascara: phoneMask));

                    Item(grid, 9, 12, 10, campo => CampoTexto(campo, "Endereço (Logradouro)", clienteAtual.Logradouro, valor => clienteAtual.Logradouro = valor, () => clienteAtual.Logradouro));
                    Item(grid, 10, 12, 2, campo => CampoTexto(campo, "Número", clienteAtual.Numero, valor => clienteAtual.Numero = valor, () => clienteAtual.Numero));

                    // md is null, so Item adds no md parameter and the field spans the full width
                    // at every size.
                    Item(grid, 11, 12, null, campo => CampoTexto(campo, "Complemento", clienteAtual.Complemento, valor => clienteAtual.Complemento = valor, () => clienteAtual.Complemento));

                    Item(grid, 12, 12, 4, campo => CampoTexto(campo, "Bairro", clienteAtual.Bairro, valor => clienteAtual.Bairro = valor, () => clienteAtual.Bairro));
                    Item(grid, 13, 12, 4, campo => CampoTexto(campo, "Cidade", clienteAtual.Cidade, valor => clienteAtual.Cidade = valor, () => clienteAtual.Cidade));
                    // tamanhoMaximo caps input at 2 characters, the same limit as MaxLength(2) on
                    // Uf.
                    Item(grid, 14, 12, 4, campo => CampoTexto(campo, "UF", clienteAtual.Uf, valor => clienteAtual.Uf = valor, () => clienteAtual.Uf, tamanhoMaximo: 2));

                    // The switch is built inline because CampoTexto only handles strings; its For
                    // expression links it to validation for Ativo.
                    Item(grid, 15, 12, null, campo =>
                    {
                        campo.OpenComponent<MudSwitch<bool>>(0);
                        campo.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => clienteAtual.Ativo));
                        campo.AddComponentParameter(2, "Color", Color.Primary);
                        campo.AddComponentParameter(3, "Label", "Ativo");
                        campo.AddComponentParameter(4, "Value", clienteAtual.Ativo);
                        campo.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => clienteAtual.Ativo = valor));
                        campo.CloseComponent();
                    });
                }));
                form.CloseComponent();

                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "mt-6 d-flex gap-2");

                // Submitting inside the EditForm runs validation first, then SalvarAsync only if
                // it passes.
                form.OpenComponent<MudButton>(5);
                form.AddComponentParameter(6, "ButtonType", ButtonType.Submit);
                form.AddComponentParameter(7, "Color", Color.Primary);
                form.AddComponentParameter(8, "Variant", Variant.Filled);
                form.AddComponentParameter(9, "ChildContent", Texto("Salvar"));
                form.CloseComponent();

                form.OpenComponent<MudButton>(10);
                form.AddComponentParameter(11, "Color", Color.Default);
                form.AddComponentParameter(12, "Variant", Variant.Outlined);
                // Cancelar only hides the form; clienteAtual stays in place until the next open
                // replaces it.
                form.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                form.AddComponentParameter(14, "ChildContent", Texto("Cancelar"));
                form.CloseComponent();

                form.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps plain text as a RenderFragment, the type every ChildContent parameter here expects.
    /// </summary>
    private static RenderFragment Texto(string? texto) => builder => builder.AddContent(0, texto);

    /// <summary>
    /// Each call opens a region at sequencia, giving it its own numbering scope, so the fixed
    /// numbers 0 to 3 inside are reused across calls without clashing. md and conteudo are added
    /// only when present, leaving MudItem's defaults otherwise.
    /// </summary>
    private static void Item(RenderTreeBuilder builder, int sequencia, int xs, int? md, RenderFragment? conteudo)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", xs);
        if (md.HasValue)
        {
            builder.AddComponentParameter(2, "md", md.Value);
        }
        if (conteudo != null)
        {
            builder.AddComponentParameter(3, "ChildContent", conteudo);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses the same region pattern for header cells; Style is set only when estilo is given.
    /// </summary>
    private static void Cabecalho(RenderTreeBuilder builder, int sequencia, string titulo, string? estilo = null)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudTh>(0);
        if (estilo != null)
        {
            builder.AddComponentParameter(1, "Style", estilo);
        }
        builder.AddComponentParameter(2, "ChildContent", Texto(titulo));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds an outlined MudTextField bound by Value/ValueChanged: alterar writes the new text
    /// into the model, and the EventCallback re-renders the component. Optional parameters are
    /// added only when given. The edit form passes expressao so validation messages attach to the
    /// field; the filter omits it.
    /// </summary>
    private void CampoTexto(
        RenderTreeBuilder builder,
        string rotulo,
        string? valor,
        Action<string> alterar,
        Expression<Func<string?>>? expressao = null,
        IMask? mascara = null,
        bool denso = false,
        bool somenteLeitura = false,
        int? tamanhoMaximo = null)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        if (expressao != null)
        {
            builder.AddComponentParameter(1, "For", expressao);
        }
        builder.AddComponentParameter(2, "Label", rotulo);
        if (mascara != null)
        {
            builder.AddComponentParameter(3, "Mask", mascara);
        }
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        if (denso)
        {
            builder.AddComponentParameter(5, "Margin", Margin.Dense);
        }
        if (somenteLeitura)
        {
            builder.AddComponentParameter(6, "ReadOnly", true);
        }
        if (tamanhoMaximo.HasValue)
        {
            builder.AddComponentParameter(7, "MaxLength", tamanhoMaximo.Value);
        }
        // Value is passed on every render, so the field always shows what the model currently
        // holds.
        builder.AddComponentParameter(8, "Value", valor);
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.CloseComponent();
    }

    private void SeletorTipo(
        RenderTreeBuilder builder,
        string valor,
        Action<string> alterar,
        Expression<Func<string>>? expressao,
        bool denso,
        bool incluirTodos)
    {
        builder.OpenComponent<MudSelect<string>>(0);
        if (expressao != null)
        {
            builder.AddComponentParameter(1, "For", expressao);
        }
        builder.AddComponentParameter(2, "Label", "Tipo");
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        if (denso)
        {
            builder.AddComponentParameter(4, "Margin", Margin.Dense);
        }
        builder.AddComponentParameter(5, "Value", valor);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, alterar));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(itens =>
        {
            if (incluirTodos)
            {
                OpcaoTipo(itens, 0, "Todos", "Todos");
            }
            OpcaoTipo(itens, 1, "F", "Física");
            OpcaoTipo(itens, 2, "J", "Jurídica");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Value is what the select writes back through ValueChanged; texto is only displayed.
    /// </summary>
    private static void OpcaoTipo(RenderTreeBuilder builder, int sequencia, string valor, string texto)
    {
        builder.OpenRegion(sequencia);
        builder.OpenComponent<MudSelectItem<string>>(0);
        builder.AddComponentParameter(1, "Value", valor);
        builder.AddComponentParameter(2, "ChildContent", Texto(texto));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Loads the full list once when the page first initializes. Until it finishes, Clientes stays
    /// null and the table shows its loading state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObterAsync();
    }

    /// <summary>
    /// Fetches every client with no filter. It runs after init, clearing filters, saving and
    /// deleting, so after any change the table shows the whole list whatever the filter fields
    /// hold.
    /// </summary>
    private async Task ObterAsync()
    {
        Clientes = await ClienteService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        Clientes = await ClienteService.BuscarFiltradoAsync(filtro.Codigo, filtro.Nome, filtro.CpfCnpj, "Todos", filtro.Tipo);
    }

    private async Task LimparFiltros()
    {
        filtro = new FiltroCliente();
        await ObterAsync();
    }

    private async Task AbrirFormularioNovo()
    {
        // The form opens only after the next code has been awaited, so the read-only Código field
        // is already filled when it appears.
        clienteAtual = new FormCliente();
        clienteAtual.Codigo = await ClienteService.GerarProximoCodigoAsync(string.Empty);
        exibindoFormulario = true;
    }

    private void Editar(Domain.Entities.Essenciais.Cliente clienteSelecionado)
    {
        // Copies every field, including Telefone, Cep and Observacoes, which the form does not
        // display, so SalvarAsync sends their stored values back unchanged.
        clienteAtual = new FormCliente
        {
            Id = clienteSelecionado.Id,
            Codigo = clienteSelecionado.Codigo,
            Nome = clienteSelecionado.Nome,
            Email = clienteSelecionado.Email,
            Telefone = clienteSelecionado.Telefone,
            CpfCnpj = clienteSelecionado.CpfCnpj,
            Tipo = clienteSelecionado.Tipo,
            Ativo = clienteSelecionado.Ativo,
            NomeFantasia = clienteSelecionado.NomeFantasia,
            RgInscricaoEstadual = clienteSelecionado.RgInscricaoEstadual,
            Celular = clienteSelecionado.Celular,
            Cep = clienteSelecionado.Cep,
            Logradouro = clienteSelecionado.Logradouro,
            Numero = clienteSelecionado.Numero,
            Complemento = clienteSelecionado.Complemento,
            Bairro = clienteSelecionado.Bairro,
            Cidade = clienteSelecionado.Cidade,
            Uf = clienteSelecionado.Uf,
            Observacoes = clienteSelecionado.Observacoes
        };
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // Read before saving; it only picks the success message, where Id 0 means a new record.
        bool isNovoRegistro = clienteAtual.Id == 0;

        // An empty or whitespace CpfCnpj is replaced with a fixed all-zero string, shaped like a
        // CNPJ when Tipo is "J" and like a CPF otherwise. This writes into clienteAtual itself.
        if (string.IsNullOrWhiteSpace(clienteAtual.CpfCnpj))
        {
            clienteAtual.CpfCnpj = clienteAtual.Tipo == "J" ? "00.000.000/0001-00" : "000.000.000-00";
        }

        // Arguments are positional and must follow the command constructor's order; NomeFantasia
        // comes last here although the form shows it near Nome.
        var command = new Horizon.Application.DTOs.Essenciais.SalvarClienteCommand(
            clienteAtual.Id,
            clienteAtual.Codigo,      
            clienteAtual.Tipo,
            clienteAtual.Nome,
            clienteAtual.CpfCnpj,
            clienteAtual.RgInscricaoEstadual,
            clienteAtual.Email,
            clienteAtual.Telefone,
            clienteAtual.Celular,
            clienteAtual.Cep,         
            clienteAtual.Logradouro,
            clienteAtual.Numero,
            clienteAtual.Complemento,
            clienteAtual.Bairro,
            clienteAtual.Cidade,
            clienteAtual.Uf,
            clienteAtual.Ativo,
            clienteAtual.Observacoes,
            clienteAtual.NomeFantasia
        );

        // If this call throws, the steps below are skipped: the form stays open, the list is not
        // reloaded and no message appears.
        await ClienteService.SalvarAsync(command);

        // Closes the form and reloads the full list before showing the success message.
        exibindoFormulario = false;
        await ObterAsync();

        Snackbar.Add(isNovoRegistro ? "Cadastro realizado com sucesso!" : "Cadastro editado com sucesso!", Severity.Success);
    }

    /// <summary>
    /// Deletion has two stages. If the service reports related records, only an informational box
    /// appears and nothing is removed; otherwise the user must confirm.
    /// </summary>
    private async Task PrepararExclusaoAsync(Domain.Entities.Essenciais.Cliente clienteSelecionado)
    {
        bool temVinculos = await ClienteService.PossuiRelacionamentosAsync(clienteSelecionado.Id);

        if (temVinculos)
        {
            // The name is HTML-encoded so its characters display as text rather than being parsed
            // as markup, because MarkupString content is inserted as raw HTML.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                new MarkupString($"O cliente <strong>{System.Net.WebUtility.HtmlEncode(clienteSelecionado.Nome)}</strong> não pode ser excluído pois possui vínculos financeiros ou registros associados no sistema.<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>"),
                yesText: "Entendi"
            );
        }
        else
        {
            // The result is a nullable bool; only true from the yes button proceeds, and any other
            // outcome leaves the record in place.
            var choice = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente o cliente {clienteSelecionado.Nome}?\nEsta ação não poderá ser desfeita.",
                yesText: "Sim, Excluir",
                cancelText: "Cancelar"
            );

            if (choice == true)
            {
                // Removes the record, reloads the full list, then notifies.
                await ClienteService.RemoverAsync(clienteSelecionado.Id);
                await ObterAsync();
                Snackbar.Add("Cadastro excluído com sucesso!", Severity.Success);
            }
        }
    }

    /// <summary>
    /// The edit form model, checked by DataAnnotationsValidator. Its properties match those Editar
    /// copies from the entity and SalvarAsync sends in the command.
    /// </summary>
    public class FormCliente
    {
        public int Id { get; set; }

        /// <summary>
        /// StringLength(4) means "0001" passes and "00001" is rejected.
        /// </summary>
        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [StringLength(4, ErrorMessage = "O campo Código deve ter no máximo 4 caracteres.")]
        public string Codigo { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to "F", so a new form starts with Física selected and the CPF mask on the
        /// CpfCnpj field.
        /// </summary>
        [Required(ErrorMessage = "Tipo é obrigatório")]
        public string Tipo { get; set; } = "F";

        [Required(ErrorMessage = "O campo Nome é obrigatório")]
        [MaxLength(150)]
        public string Nome { get; set; } = string.Empty;
        
        /// <summary>
        /// 18 is the length of a masked CNPJ: 14 characters plus 4 separators, while a masked CPF
        /// is 14. It is not Required, and SalvarAsync fills it when empty.
        /// </summary>
        [MaxLength(18)]
        public string CpfCnpj { get; set; } = string.Empty;

        [MaxLength(15)]
        public string? RgInscricaoEstadual { get; set; }

        /// <summary>
        /// EmailAddress checks only the format; a null value passes, and MaxLength still caps it at
        /// 100.
        /// </summary>
        [MaxLength(100)]
        [EmailAddress(ErrorMessage = "E-mail invalido")]
        public string? Email { get; set; }

        [MaxLength(20)]
        public string? Telefone { get; set; }

        [MaxLength(20)]
        public string? Celular { get; set; }

        [MaxLength(9)]
        public string? Cep { get; set; }

        [MaxLength(150)]
        public string? Logradouro { get; set; }

        [MaxLength(10)]
        public string? Numero { get; set; }

        [MaxLength(80)]
        public string? Complemento { get; set; }

        [MaxLength(80)]
        public string? Bairro { get; set; }

        [MaxLength(80)]
        public string? Cidade { get; set; }

        /// <summary>
        /// Same limit as the tamanhoMaximo of 2 set on the UF field.
        /// </summary>
        [MaxLength(2)]
        public string? Uf { get; set; }

        /// <summary>
        /// No form field edits this; it only carries the stored value from Editar through to the
        /// save command.
        /// </summary>
        public string? Observacoes { get; set; }

        /// <summary>
        /// New clients start active; the switch in the form can turn this off.
        /// </summary>
        public bool Ativo { get; set; } = true;

        [MaxLength(150)]
        public string? NomeFantasia { get; set; }
    }

    public class FiltroCliente
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string CpfCnpj { get; set; } = string.Empty;
        public string Tipo { get; set; } = "Todos";
    }
}
