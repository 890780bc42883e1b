/*
 * Renders a screen for managing documents that switches between a filtered list and an edit form,
 * depending on the exibindoFormulario flag. On initialization the component loads every document
 * through DocumentoService into Documentos. The filter form replaces that list with a search
 * result, and Limpar resets the filter and reloads. Novo and Editar fill documentoAtual, a
 * detached FormDocumento, and switch to the form. Salvar sends a command built from
 * documentoAtual, returns to the list and reloads. Excluir asks the service about relationships
 * first, then either blocks the removal or asks for confirmation before removing and reloading.
 */
#nullable disable
#pragma warning disable 0414
namespace Horizon.Blazor.Components.Pages.Essenciais
{
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.Services.Essenciais;

    /// <summary>
    /// The page is reachable at the /documento route and has no route parameters, so all of its
    /// state lives in the private fields below.
    /// </summary>
    [Microsoft.AspNetCore.Components.RouteAttribute("/documento")]
    /// <summary>
    /// Define a classe DocumentoPage.
    /// </summary>
    public class DocumentoPage : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The title and divider are emitted on every render, followed by exactly one of two
        /// branches: the list branch when exibindoFormulario is false, or the edit form otherwise.
        /// Each builder call carries a fixed sequence number that the renderer uses to diff
        /// renders, so any added markup needs its own unique number, distinct from those in both
        /// branches.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h4);
            builder.AddAttribute(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(4, "Documentos")));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n");
            builder.OpenComponent<MudDivider>(6);
            builder.AddAttribute(7, "Class", "mb-4");
            builder.CloseComponent();

            // The list branch ends with an early return, so the list and the form never render
            // together, and the form markup after this block is reached only while
            // exibindoFormulario is true.
            if (!exibindoFormulario)
            {
                builder.OpenComponent<MudPaper>(8);
                builder.AddAttribute(9, "Class", "pa-4 mb-6");
                builder.AddAttribute(10, "Elevation", 3);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudText>(12);
                    paper.AddAttribute(13, "Typo", Typo.h6);
                    paper.AddAttribute(14, "Class", "mb-3");
                    paper.AddAttribute(15, "ChildContent", (RenderFragment)(texto => texto.AddContent(16, "Filtro de Consulta")));
                    paper.CloseComponent();
                    paper.AddMarkupContent(17, "\n        ");
                    paper.OpenComponent<EditForm>(18);
                    // The filter form binds to filtro and has no DataAnnotationsValidator, so
                    // OnValidSubmit fires for any input, including both fields left empty.
                    paper.AddAttribute(19, "Model", filtro);
                    // Creating the callback with this as receiver makes the component re-render
                    // once PesquisarAsync's task completes, which is how the new Documentos list
                    // reaches the table.
                    paper.AddAttribute(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, PesquisarAsync));
                    paper.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
                    {
                        form.OpenComponent<MudGrid>(22);
                        form.AddAttribute(23, "ChildContent", (RenderFragment)(grid =>
                        {
                            grid.OpenComponent<MudItem>(24);
                            grid.AddAttribute(25, "xs", 12);
                            grid.AddAttribute(26, "md", 3);
                            grid.AddAttribute(27, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudTextField<string>>(28);
                                item.AddAttribute(29, "Label", "Código (Ex: NFE)");
                                item.AddAttribute(30, "Variant", Variant.Outlined);
                                item.AddAttribute(31, "Margin", Margin.Dense);
                                // The Value/ValueChanged pair reads filtro.Codigo on each render
                                // and writes every change back. Because LimparFiltros swaps in a
                                // new filtro, the next render shows the empty values of that new
                                // object.
                                item.AddAttribute(32, "Value", filtro.Codigo);
                                item.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Codigo = valor));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();
                            grid.AddMarkupContent(34, "\n                ");
                            grid.OpenComponent<MudItem>(35);
                            grid.AddAttribute(36, "xs", 12);
                            grid.AddAttribute(37, "md", 9);
                            grid.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudTextField<string>>(39);
                                item.AddAttribute(40, "Label", "Nome do Documento");
                                item.AddAttribute(41, "Variant", Variant.Outlined);
                                item.AddAttribute(42, "Margin", Margin.Dense);
                                item.AddAttribute(43, "Value", filtro.Nome);
                                item.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Nome = valor));
                                item.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        form.CloseComponent();
                        form.AddMarkupContent(45, "\n\n            ");
                        form.OpenElement(46, "div");
                        form.AddAttribute(47, "class", "mt-4 d-flex gap-2");

                        // Only this button is marked as a submit button, so pressing it is what
                        // routes through the EditForm to PesquisarAsync.
                        form.OpenComponent<MudButton>(48);
                        form.AddAttribute(49, "ButtonType", ButtonType.Submit);
                        form.AddAttribute(50, "Color", Color.Primary);
                        form.AddAttribute(51, "Variant", Variant.Filled);
                        form.AddAttribute(52, "ChildContent", (RenderFragment)(texto => texto.AddContent(53, "Consultar")));
                        form.CloseComponent();
                        form.AddMarkupContent(54, "\n                ");

                        form.OpenComponent<MudButton>(55);
                        form.AddAttribute(56, "Color", Color.Secondary);
                        form.AddAttribute(57, "Variant", Variant.Outlined);
                        // The Limpar button acts through OnClick rather than a form submit, and
                        // LimparFiltros both resets the filter object and reloads the unfiltered
                        // list.
                        form.AddAttribute(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                        form.AddAttribute(59, "ChildContent", (RenderFragment)(texto => texto.AddContent(60, "Limpar")));
                        form.CloseComponent();
                        form.AddMarkupContent(61, "\n                ");

                        form.OpenComponent<MudSpacer>(62);
                        form.CloseComponent();
                        form.AddMarkupContent(63, "\n                ");

                        form.OpenComponent<MudButton>(64);
                        form.AddAttribute(65, "Color", Color.Success);
                        form.AddAttribute(66, "Variant", Variant.Filled);
                        // AbrirFormularioNovo leaves documentoAtual.Id at 0, which the form branch
                        // reads as a new record for the title, the read-only code field and the
                        // success message.
                        form.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
                        form.AddAttribute(68, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                        form.AddAttribute(69, "ChildContent", (RenderFragment)(texto => texto.AddContent(70, "Novo Documento")));
                        form.CloseComponent();

                        form.CloseElement();
                    }));
                    paper.CloseComponent();
                }));
                builder.CloseComponent();

                // The table binds directly to Documentos, so every load or search that assigns a
                // new list changes what the rows show on the next render.
                builder.OpenComponent<MudTable<Documento>>(71);
                builder.AddAttribute(72, "Items", Documentos);
                builder.AddAttribute(73, "Hover", true);
                builder.AddAttribute(74, "Striped", true);
                // Documentos stays null until the first ObterAsync completes, and the first render
                // happens while OnInitializedAsync is still awaiting, so the table shows its
                // loading state. After loading, an empty list shows NoRecordsContent instead.
                builder.AddAttribute(75, "Loading", Documentos == null);
                builder.AddAttribute(76, "Elevation", 3);
                builder.AddAttribute(77, "HeaderContent", (RenderFragment)(cabecalho =>
                {
                    cabecalho.OpenComponent<MudTh>(78);
                    cabecalho.AddAttribute(79, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(80, "Código")));
                    cabecalho.CloseComponent();
                    cabecalho.AddMarkupContent(81, "\n            ");
                    cabecalho.OpenComponent<MudTh>(82);
                    cabecalho.AddAttribute(83, "ChildContent", (RenderFragment)(texto => texto.AddContent(84, "Nome")));
                    cabecalho.CloseComponent();
                    cabecalho.AddMarkupContent(85, "\n            ");
                    cabecalho.OpenComponent<MudTh>(86);
                    cabecalho.AddAttribute(87, "ChildContent", (RenderFragment)(texto => texto.AddContent(88, "Status")));
                    cabecalho.CloseComponent();
                    cabecalho.AddMarkupContent(89, "\n            ");
                    cabecalho.OpenComponent<MudTh>(90);
                    cabecalho.AddAttribute(91, "Style", "width: 200px;");
                    cabecalho.AddAttribute(92, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(93, "Ações")));
                    cabecalho.CloseComponent();
                }));
                // context is the Documento for the current row, and the button lambdas below
                // capture it, so Editar and Excluir always act on the row whose button was
                // clicked.
                builder.AddAttribute(94, "RowTemplate", (RenderFragment<Documento>)(context => linha =>
                {
                    linha.OpenComponent<MudTd>(95);
                    linha.AddAttribute(96, "DataLabel", "Código");
                    linha.AddAttribute(97, "ChildContent", (RenderFragment)(celula =>
                    {
                        celula.OpenComponent<MudChip<string>>(98);
                        celula.AddAttribute(99, "Color", (Color?)Color.Dark);
                        celula.AddAttribute(100, "Size", (Size?)Size.Small);
                        celula.AddAttribute(101, "ChildContent", (RenderFragment)(texto => texto.AddContent(102, context.Codigo)));
                        celula.CloseComponent();
                    }));
                    linha.CloseComponent();
                    linha.AddMarkupContent(103, "\n            ");

                    linha.OpenComponent<MudTd>(104);
                    linha.AddAttribute(105, "DataLabel", "Nome");
                    linha.AddAttribute(106, "ChildContent", (RenderFragment)(celula => celula.AddContent(107, context.Nome)));
                    linha.CloseComponent();
                    linha.AddMarkupContent(108, "\n            ");

                    linha.OpenComponent<MudTd>(109);
                    linha.AddAttribute(110, "DataLabel", "Status");
                    linha.AddAttribute(111, "ChildContent", (RenderFragment)(celula =>
                    {
                        // The status cell is chosen from Ativo: true shows "Ativo" in the success
                        // color, and false shows "Inativo" in the error color.
                        if (context.Ativo)
                        {
                            celula.OpenComponent<MudText>(112);
                            celula.AddAttribute(113, "Color", Color.Success);
                            celula.AddAttribute(114, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(115, "<strong>Ativo</strong>")));
                            celula.CloseComponent();
                        }
                        else
                        {
                            celula.OpenComponent<MudText>(116);
                            celula.AddAttribute(117, "Color", Color.Error);
                            celula.AddAttribute(118, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(119, "<strong>Inativo</strong>")));
                            celula.CloseComponent();
                        }
                    }));
                    linha.CloseComponent();
                    linha.AddMarkupContent(120, "\n            ");

                    linha.OpenComponent<MudTd>(121);
                    linha.AddAttribute(122, "ChildContent", (RenderFragment)(celula =>
                    {
                        celula.OpenComponent<MudButton>(123);
                        celula.AddAttribute(124, "Color", Color.Warning);
                        celula.AddAttribute(125, "Size", Size.Small);
                        celula.AddAttribute(126, "Variant", Variant.Filled);
                        // Editar only copies the row into documentoAtual and flips the flag.
                        // Nothing is fetched from the service, so the form starts from the values
                        // already in the list.
                        celula.AddAttribute(127, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(context)));
                        celula.AddAttribute(128, "Class", "mr-2");
                        celula.AddAttribute(129, "ChildContent", (RenderFragment)(texto => texto.AddContent(130, "Editar")));
                        celula.CloseComponent();
                        celula.AddMarkupContent(131, "\n                ");
                        celula.OpenComponent<MudButton>(132);
                        celula.AddAttribute(133, "Color", Color.Error);
                        celula.AddAttribute(134, "Size", Size.Small);
                        celula.AddAttribute(135, "Variant", Variant.Filled);
                        // PrepararExclusaoAsync returns a Task, and the callback awaits it before
                        // re-rendering, so the refreshed list appears after the removal and reload
                        // finish.
                        celula.AddAttribute(136, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(context)));
                        celula.AddAttribute(137, "ChildContent", (RenderFragment)(texto => texto.AddContent(138, "Excluir")));
                        celula.CloseComponent();
                    }));
                    linha.CloseComponent();
                }));
                builder.AddAttribute(139, "NoRecordsContent", (RenderFragment)(vazio =>
                {
                    vazio.OpenComponent<MudText>(140);
                    vazio.AddAttribute(141, "ChildContent", (RenderFragment)(texto => texto.AddContent(142, "Nenhum documento encontrado.")));
                    vazio.CloseComponent();
                }));
                builder.AddAttribute(143, "PagerContent", (RenderFragment)(paginacao =>
                {
                    // HideRowsPerPage hides the page-size selector, so users can only page through
                    // rows at the table's page size.
                    paginacao.OpenComponent<MudTablePager>(144);
                    paginacao.AddAttribute(145, "HideRowsPerPage", true);
                    paginacao.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudPaper>(146);
            builder.AddAttribute(147, "Class", "pa-6");
            builder.AddAttribute(148, "Elevation", 3);
            builder.AddAttribute(149, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudText>(150);
                paper.AddAttribute(151, "Typo", Typo.h5);
                paper.AddAttribute(152, "Class", "mb-4");
                // The title comes from documentoAtual.Id. For example, 0 (from
                // AbrirFormularioNovo) shows "Novo Documento", and any other value, such as 7
                // copied by Editar, shows "Editar Documento".
                paper.AddAttribute(153, "ChildContent", (RenderFragment)(texto => texto.AddContent(154, documentoAtual.Id == 0 ? "Novo Documento" : "Editar Documento")));
                paper.CloseComponent();
                paper.AddMarkupContent(155, "\n\n        ");

                paper.OpenComponent<EditForm>(156);
                // This form binds to documentoAtual and includes a DataAnnotationsValidator, so
                // the Required and MaxLength attributes on FormDocumento must pass before
                // SalvarAsync runs. Failing fields show their messages through the For
                // expressions.
                paper.AddAttribute(157, "Model", documentoAtual);
                paper.AddAttribute(158, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
                paper.AddAttribute(159, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
                {
                    form.OpenComponent<DataAnnotationsValidator>(160);
                    form.CloseComponent();
                    form.AddMarkupContent(161, "\n\n            ");

                    form.OpenComponent<MudGrid>(162);
                    form.AddAttribute(163, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(164);
                        grid.AddAttribute(165, "xs", 12);
                        grid.AddAttribute(166, "md", 3);
                        grid.AddAttribute(167, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<string>>(168);
                            // The For expression links this field to the validation messages for
                            // documentoAtual.Codigo, so errors appear under the field.
                            item.AddAttribute(169, "For", (Expression<Func<string>>)(() => documentoAtual.Codigo));
                            item.AddAttribute(170, "Label", "Código (Sigla)");
                            item.AddAttribute(171, "Variant", Variant.Outlined);
                            // The code is read-only whenever Id is nonzero, so it can only be set
                            // on creation, and the caption below explains this to the user. The
                            // input limit of 3 mirrors the [MaxLength(3)] on FormDocumento.Codigo,
                            // so the two should be changed together.
                            item.AddAttribute(172, "ReadOnly", documentoAtual.Id != 0);
                            item.AddAttribute(173, "MaxLength", 3);
                            item.AddAttribute(174, "Value", documentoAtual.Codigo);
                            item.AddAttribute(175, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => documentoAtual.Codigo = valor));
                            item.CloseComponent();

                            if (documentoAtual.Id != 0)
                            {
                                item.OpenComponent<MudText>(176);
                                item.AddAttribute(177, "Typo", Typo.caption);
                                item.AddAttribute(178, "Color", Color.Default);
                                item.AddAttribute(179, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(180, "O código não pode ser alterado após a criação.")));
                                item.CloseComponent();
                            }
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(181, "\n                \n                ");

                        grid.OpenComponent<MudItem>(182);
                        grid.AddAttribute(183, "xs", 12);
                        grid.AddAttribute(184, "md", 9);
                        grid.AddAttribute(185, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<string>>(186);
                            item.AddAttribute(187, "For", (Expression<Func<string>>)(() => documentoAtual.Nome));
                            item.AddAttribute(188, "Label", "Nome do Documento (Ex: Nota Fiscal Eletrônica)");
                            item.AddAttribute(189, "Variant", Variant.Outlined);
                            // The input limit of 150 mirrors the [MaxLength(150)] on
                            // FormDocumento.Nome, which the validator enforces on submit.
                            item.AddAttribute(190, "MaxLength", 150);
                            item.AddAttribute(191, "Value", documentoAtual.Nome);
                            item.AddAttribute(192, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => documentoAtual.Nome = valor));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(193, "\n\n                ");

                        grid.OpenComponent<MudItem>(194);
                        grid.AddAttribute(195, "xs", 12);
                        grid.AddAttribute(196, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudSwitch<bool>>(197);
                            item.AddAttribute(198, "For", (Expression<Func<bool>>)(() => documentoAtual.Ativo));
                            item.AddAttribute(199, "Color", Color.Primary);
                            item.AddAttribute(200, "Label", "Ativo");
                            item.AddAttribute(201, "Value", documentoAtual.Ativo);
                            // The switch writes directly into documentoAtual.Ativo, so toggling it
                            // changes only the working copy until SalvarAsync sends it.
                            item.AddAttribute(202, "ValueChanged", EventCallback.Factory.Create<bool>(this, valor => documentoAtual.Ativo = valor));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();
                    form.AddMarkupContent(203, "\n\n            ");

                    form.OpenElement(204, "div");
                    form.AddAttribute(205, "class", "mt-6 d-flex gap-2");

                    form.OpenComponent<MudButton>(206);
                    form.AddAttribute(207, "ButtonType", ButtonType.Submit);
                    form.AddAttribute(208, "Color", Color.Primary);
                    form.AddAttribute(209, "Variant", Variant.Filled);
                    form.AddAttribute(210, "ChildContent", (RenderFragment)(texto => texto.AddContent(211, "Salvar")));
                    form.CloseComponent();
                    form.AddMarkupContent(212, "\n                ");

                    form.OpenComponent<MudButton>(213);
                    form.AddAttribute(214, "Color", Color.Default);
                    form.AddAttribute(215, "Variant", Variant.Outlined);
                    // CancelarEdicao only clears the flag and does not reload Documentos. The list
                    // returns with the data from the last load, and the discarded working copy is
                    // replaced on the next Novo or Editar.
                    form.AddAttribute(216, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                    form.AddAttribute(217, "ChildContent", (RenderFragment)(texto => texto.AddContent(218, "Cancelar")));
                    form.CloseComponent();

                    form.CloseElement();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #pragma warning restore 1998

    /// <summary>
    /// Documentos is null until the first load finishes. After that it is replaced as a whole by
    /// ObterAsync or PesquisarAsync and is never modified in place.
    /// </summary>
    private List<Documento> Documentos;
    
    /// <summary>
    /// documentoAtual is the working copy edited by the form. Because it is separate from the table
    /// rows, typing in the form leaves the listed Documento objects unchanged.
    /// </summary>
    private FormDocumento documentoAtual = new();
    /// <summary>
    /// filtro holds the search text that the filter fields bind to. LimparFiltros replaces it with
    /// a new instance rather than clearing its properties.
    /// </summary>
    private FiltroDocumento filtro = new();
    
    /// <summary>
    /// exibindoFormulario defaults to false, so the first render shows the list.
    /// AbrirFormularioNovo and Editar set it to true, and CancelarEdicao and a successful
    /// SalvarAsync set it back to false.
    /// </summary>
    private bool exibindoFormulario;

    protected override async Task OnInitializedAsync()
    {
        // Awaiting the load here means the first render shows the loading table, and a second
        // render after completion fills it.
        await ObterAsync();
    }

    private async Task ObterAsync()
    {
        // ObterAsync fetches the full, unfiltered list. Initialization, Limpar, save and delete
        // all share it, so each of them drops any previous search result.
        Documentos = await DocumentoService.ObterAsync();
    }

    private async Task PesquisarAsync()
    {
        Documentos = await DocumentoService.BuscarFiltradoAsync(filtro.Codigo, filtro.Nome, "Todos");
    }

    private async Task LimparFiltros()
    {
        // A fresh FiltroDocumento has both fields set to empty strings, and the reload that
        // follows shows every document again.
        filtro = new FiltroDocumento();
        await ObterAsync();
    }

    private void AbrirFormularioNovo()
    {
        // A new FormDocumento starts with Id 0, an empty Codigo and Nome, and Ativo true, which is
        // the state the form treats as a new record.
        documentoAtual = new FormDocumento();
        exibindoFormulario = true;
    }

    private void Editar(Documento documentoSelecionado)
    {
        // The row's values are copied into a new FormDocumento instead of binding the row itself,
        // so edits stay off the listed entry until a save and reload.
        documentoAtual = new FormDocumento
        {
            Id = documentoSelecionado.Id,
            Codigo = documentoSelecionado.Codigo,
            Nome = documentoSelecionado.Nome,
            Ativo = documentoSelecionado.Ativo
        };
        exibindoFormulario = true;
    }

    private void CancelarEdicao()
    {
        exibindoFormulario = false;
    }

    private async Task SalvarAsync()
    {
        // The Id is read before saving to choose the success message. For example, Id 0 produces
        // "cadastrado" and Id 12 produces "editado".
        bool isNovoRegistro = documentoAtual.Id == 0;

        // The command is built positionally in the order Id, Codigo, Nome, Ativo. One SalvarAsync
        // call covers both a new record (Id 0) and an update of an existing one.
        var entidade = new Application.DTOs.Essenciais.SalvarDocumentoCommand(
            documentoAtual.Id,
            documentoAtual.Codigo,
            documentoAtual.Nome,
            documentoAtual.Ativo
        );

        // Saving is awaited first, so if it throws, the steps below do not run: the form stays
        // open, no reload happens and no success message appears.
        await DocumentoService.SalvarAsync(entidade);
        exibindoFormulario = false;
        await ObterAsync();
        Snackbar.Add(isNovoRegistro ? "Documento cadastrado com sucesso!" : "Documento editado com sucesso!",
            MudBlazor.Severity.Success);
    }

    private async Task PrepararExclusaoAsync(Documento documentoSelecionado)
    {
        // The relationship check runs before any confirmation, so a document that has
        // relationships reaches only the blocking message and never the removal.
        if (await DocumentoService.PossuiRelacionamentosAsync(documentoSelecionado.Id))
        {
            // The message is passed as a MarkupString, whose HTML is rendered as given, so the
            // name is HTML-encoded while the surrounding strong, br and span tags are kept as
            // markup.
            await DialogService.ShowMessageBoxAsync(
                "Exclusão Bloqueada",
                (MarkupString)$"O documento <strong>{System.Net.WebUtility.HtmlEncode(documentoSelecionado.Nome)}</strong> não pode ser excluído pois já foi utilizado em lançamentos financeiros no sistema.<br/><br/><span class='text-muted small'>Dica: Considere inativar o cadastro em vez de excluí-lo.</span>",
                "Entendi"
            );
            // The method returns after the informational dialog no matter which way the user
            // closes it.
            return;
        }

        // This message is a plain string, so the name is shown as text without encoding. The call
        // resolves to a nullable bool.
        var confirmado = await DialogService.ShowMessageBoxAsync(
            "Confirmar Exclusão",
            $"Tem certeza que deseja excluir permanentemente o documento {documentoSelecionado.Nome}?\nEsta ação não poderá ser desfeita.",
            "Sim, Excluir",
            cancelText: "Cancelar"
        );

        // The comparison with true means both a false result (Cancelar) and a null result (the
        // dialog closed without choosing) skip the removal.
        if (confirmado == true)
        {
            // The removal is awaited before reloading, so the refreshed list no longer contains
            // the removed row unless the service keeps it.
            await DocumentoService.RemoverAsync(documentoSelecionado.Id);
            await ObterAsync();
            Snackbar.Add("Documento excluído com sucesso!", MudBlazor.Severity.Success);
        }
    }

    /// <summary>
    /// FormDocumento is the edit form's model. Its data annotations are what the
    /// DataAnnotationsValidator checks before SalvarAsync is allowed to run.
    /// </summary>
    public class FormDocumento
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "O campo Código é obrigatório.")]
        [MaxLength(3, ErrorMessage = "O campo Código deve ter no máximo 3 caracteres.")]
        public string Codigo { get; set; } = string.Empty;

        [Required(ErrorMessage = "O campo Nome é obrigatório.")]
        [MaxLength(150, ErrorMessage = "O campo Nome deve ter no máximo 150 caracteres.")]
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// Ativo defaults to true, so new documents start active unless the user turns the switch
        /// off.
        /// </summary>
        public bool Ativo { get; set; } = true;
    }

    /// <summary>
    /// FiltroDocumento carries no validation attributes. Both fields default to empty strings and
    /// are passed to the search as they are.
    /// </summary>
    public class FiltroDocumento
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
    }

       /// <summary>
       /// DialogService is used only by PrepararExclusaoAsync, for the blocking message and the
       /// delete confirmation.
       /// </summary>
       [Microsoft.AspNetCore.Components.InjectAttribute] private MudBlazor.IDialogService DialogService { get; set; } = default!;

       /// <summary>
       /// Snackbar shows the success messages after a save in SalvarAsync and after a removal in
       /// PrepararExclusaoAsync.
       /// </summary>
       [Microsoft.AspNetCore.Components.InjectAttribute] private MudBlazor.ISnackbar Snackbar { get; set; } = default!;

       /// <summary>
       /// DocumentoService backs every data operation on the page: listing, filtered search, save,
       /// the relationship check and removal.
       /// </summary>
       [Microsoft.AspNetCore.Components.InjectAttribute] private DocumentoService DocumentoService { get; set; } = default!;
    }
}
