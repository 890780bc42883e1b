/*
 * Serves the help page at /ajudadocumento, which explains in Portuguese how the document-type
 * registration screen is used: searching, creating or editing, and the rules that block deletion.
 * BuildRenderTree builds the whole page in one pass as a flat sequence of render frames. That
 * sequence is a heading and a divider, then a paper block holding an introduction and three
 * expansion panels, and finally a right-aligned link button to /documento. Nested content is
 * passed as RenderFragment lambdas, each with its own builder, and every Open call is closed
 * inside the same lambda before control returns to the parent. The component has no fields and no
 * parameters, so every render produces the same output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// The router sends /ajudadocumento to this component. The only tie to the screen it describes is
/// the "/documento" literal on the button at the end, so renaming either route means updating that
/// literal.
/// </summary>
[Route("/ajudadocumento")]
public class AjudaDocumentosPage : ComponentBase
{
    /// <summary>
    /// The integer passed to each builder call is a sequence number that the renderer's diff uses
    /// to match frames between renders. These numbers are fixed literals that rise through the
    /// method. New content needs new fixed numbers, not runtime-computed ones, or diffing can no
    /// longer pair frames and rebuilds subtrees instead.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Parameter names such as "Typo", "Class" and "Color" are plain strings matched at
        // runtime, so the compiler does not check them. A misspelling shows up only when the page
        // renders.
        __builder.OpenComponent<MudText>(0);
        __builder.AddComponentParameter(1, "Typo", Typo.h4);
        __builder.AddComponentParameter(2, "Class", "mb-4");
        __builder.AddComponentParameter(3, "Color", Color.Primary);
        // The cast turns the lambda into a RenderFragment delegate that MudText invokes with its
        // own builder. Frames opened inside it must also close inside it.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
        {
            // AddContent HTML-encodes its text, so the heading renders as literal characters. The
            // later AddMarkupContent calls behave differently.
            __builder2.AddContent(5, "Manual de Uso: Cadastro de Documentos");
        }));
        __builder.CloseComponent();
        // These markup strings hold only whitespace between the blocks. Removing them changes only
        // the spacing in the rendered HTML, not the layout classes.
        __builder.AddMarkupContent(6, "\n");
        __builder.OpenComponent<MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", "mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // Elevation 3 gives the card a shadow. The "pa-6 mb-6" utility classes add padding inside
        // and a bottom margin below, matching the divider's spacing.
        __builder.OpenComponent<MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        __builder.AddComponentParameter(12, "Elevation", 3);
        __builder.AddAttribute(13, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", Typo.body1);
            __builder2.AddComponentParameter(16, "Class", "mb-4");
            __builder2.AddAttribute(17, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.AddMarkupContent(18, "\n        A tela de ");
                // AddMarkupContent inserts the string as raw HTML, which is why the strong tags
                // become elements. Text added this way is not encoded, so a literal "<" or "&" in
                // future help text would be parsed as markup.
                __builder3.AddMarkupContent(19, "<strong>Documentos</strong> serve para registar os tipos e as siglas dos documentos fiscais ou de controlo interno que comprovam as transações financeiras (ex: NFE para Nota Fiscal Eletrónica, BOL para Boleto, REC para Recibo).\n    ");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            __builder2.OpenComponent<MudExpansionPanels>(21);
            // With MultiExpansion set to true, opening one panel leaves the others as they are.
            // With false, opening a panel would collapse the other two.
            __builder2.AddComponentParameter(22, "MultiExpansion", true);
            __builder2.AddAttribute(23, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudExpansionPanel>(24);
                __builder3.AddComponentParameter(25, "Text", "1. Como Consultar Documentos");
                // The Icon parameter takes SVG path markup as a string, which MudBlazor places
                // inside its svg element. Any replacement must be valid path markup for a 24 by 24
                // box, like the first path here.
                __builder3.AddComponentParameter(26, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(28);
                    __builder4.AddComponentParameter(29, "Typo", Typo.body2);
                    __builder4.AddComponentParameter(30, "Class", "mb-2");
                    __builder4.AddAttribute(31, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(32, "\n                Utilize a secção superior da tela para pesquisar os tipos de documentos já configurados no sistema:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(33, "\n            ");
                    // The whole bullet list is one markup frame. Adding or changing an item means
                    // editing this single string, and the renderer treats the list as one unit
                    // when it diffs.
                    __builder4.AddMarkupContent(34, "<ul><li><strong>Código:</strong> Busca pela sigla do documento (ex: NFE, CT, BOL). A pesquisa ignora se digitou em maiúsculas ou minúsculas.</li>\n                <li><strong>Nome do Documento:</strong> Busca pelo nome por extenso ou parte dele (ex: \"Nota\", \"Boleto\").</li></ul>\n            ");
                    __builder4.OpenComponent<MudText>(35);
                    __builder4.AddComponentParameter(36, "Typo", Typo.body2);
                    __builder4.AddComponentParameter(37, "Class", "mt-2");
                    __builder4.AddAttribute(38, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(39, "\n                Clique no botão ");
                        // One sentence is split across two markup frames so that each button name
                        // sits in its own strong element. The text continues seamlessly because
                        // the frames render back to back.
                        __builder5.AddMarkupContent(40, "<strong>Consultar</strong> para ver os resultados listados na grelha inferior. Se quiser ver todos os documentos novamente, clique em ");
                        __builder5.AddMarkupContent(41, "<strong>Limpar</strong>.\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(42, "\n\n        ");
                __builder3.OpenComponent<MudExpansionPanel>(43);
                __builder3.AddComponentParameter(44, "Text", "2. Como Cadastrar ou Editar");
                __builder3.AddComponentParameter(45, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                __builder3.AddAttribute(46, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(47);
                    __builder4.AddComponentParameter(48, "Typo", Typo.body2);
                    __builder4.AddComponentParameter(49, "Class", "mb-2");
                    __builder4.AddAttribute(50, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(51, "\n                Para adicionar um novo formato de documento, clique no botão verde ");
                        __builder5.AddMarkupContent(52, "<strong>Novo Documento</strong>. Para corrigir o nome de um já existente, clique no botão amarelo ");
                        __builder5.AddMarkupContent(53, "<strong>Editar</strong>.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(54, "\n            ");
                    __builder4.OpenComponent<MudText>(55);
                    __builder4.AddComponentParameter(56, "Typo", Typo.subtitle2);
                    // Subtitle2 with "mt-3 mb-1" makes this a small heading sitting just above the
                    // field list in the next frame.
                    __builder4.AddComponentParameter(57, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(58, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(59, "Campos do Formulário:");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(60, "\n            ");
                    // The spans read theme colours from the --mud-palette-primary and
                    // --mud-palette-error CSS variables, so the notes follow the active MudBlazor
                    // theme. The warning text states rules of the documents screen; keep it in
                    // step with that screen by hand.
                    __builder4.AddMarkupContent(61, "<ul><li><strong>Código (Sigla):</strong> Sigla de até 3 caracteres que representará o documento nas listagens financeiras (obrigatório). <br>\n                    <span style=\"color: var(--mud-palette-primary);\">Nota:</span> O sistema converterá automaticamente o código para MAIÚSCULAS ao guardar. <span style=\"color: var(--mud-palette-error);\">Atenção:</span> Este código <strong>não pode ser alterado</strong> após a criação do registo.</li>\n                <li><strong>Nome do Documento:</strong> Descrição completa do que a sigla significa (obrigatório, máximo de 150 caracteres).</li>\n                <li><strong>Ativo:</strong> Interruptor que define se este documento continuará disponível para ser selecionado em novos lançamentos no dia a dia.</li></ul>");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(62, "\n\n        ");
                __builder3.OpenComponent<MudExpansionPanel>(63);
                __builder3.AddComponentParameter(64, "Text", "3. Regras de Exclusão");
                __builder3.AddComponentParameter(65, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>");
                __builder3.AddAttribute(66, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudText>(67);
                    __builder4.AddComponentParameter(68, "Typo", Typo.body2);
                    __builder4.AddComponentParameter(69, "Class", "mb-3");
                    __builder4.AddAttribute(70, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(71, "\n                Para remover um documento, clique no botão vermelho ");
                        __builder5.AddMarkupContent(72, "<strong>Excluir</strong>. Uma janela de confirmação irá aparecer para prevenir exclusões acidentais.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(73, "\n            \n            ");
                    // Severity.Warning gives the alert warning colours and an icon. Its content is
                    // raw markup, so the strong label renders bold.
                    __builder4.OpenComponent<MudAlert>(74);
                    __builder4.AddComponentParameter(75, "Severity", Severity.Warning);
                    __builder4.AddAttribute(76, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(77, "<strong>Exclusão Bloqueada pelo Sistema:</strong> Um documento não pode ser eliminado se já tiver sido utilizado para registar qualquer operação financeira, protegendo assim a rastreabilidade do seu sistema.\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(78, "\n            \n            ");
                    __builder4.OpenComponent<MudText>(79);
                    __builder4.AddComponentParameter(80, "Typo", Typo.body2);
                    __builder4.AddComponentParameter(81, "Class", "mt-3");
                    __builder4.AddAttribute(82, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(83, "\n                A exclusão será impedida caso o documento esteja associado a:\n            ");
                    }));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(84, "\n            ");
                    // These three items list the records that block deletion. The list is static
                    // text with no link to the data checks it describes.
                    __builder4.AddMarkupContent(85, "<ul><li>Títulos a Pagar ou Títulos a Receber.</li>\n                <li>Movimentações Financeiras Avulsas.</li>\n                <li>Transferências entre Contas.</li></ul>\n            ");
                    __builder4.OpenComponent<MudText>(86);
                    __builder4.AddComponentParameter(87, "Typo", Typo.body2);
                    // The "text-muted" class sets the tip apart visually from the rules above it.
                    __builder4.AddComponentParameter(88, "Class", "mt-3 text-muted");
                    __builder4.AddAttribute(89, "ChildContent", (RenderFragment)((__builder5) =>
                    {
                        __builder5.AddMarkupContent(90, "<strong>Dica:</strong> Caso a sua empresa deixe de utilizar um tipo de documento (ex: um recibo manual antigo), apenas edite o registo e desative o interruptor ");
                        __builder5.AddMarkupContent(91, "<strong>Ativo</strong>. Dessa forma, ele não aparecerá em novos cadastros, mas continuará visível no histórico de contas antigas.\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(92, "\n\n");
        // This is a plain HTML div rather than a MudBlazor component. Its class attribute has to
        // follow OpenElement immediately, because the builder rejects attributes added after a
        // child frame such as the button.
        __builder.OpenElement(93, "div");
        __builder.AddAttribute(94, "class", "d-flex justify-content-end");
        __builder.OpenComponent<MudButton>(95);
        __builder.AddComponentParameter(96, "Variant", Variant.Text);
        __builder.AddComponentParameter(97, "Color", Color.Primary);
        // Setting Href makes MudButton render as a link. The click becomes navigation to the
        // documents screen instead of an event handler.
        __builder.AddComponentParameter(98, "Href", "/documento");
        __builder.AddComponentParameter(99, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>");
        __builder.AddAttribute(100, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.AddMarkupContent(101, "\n        Ir para a tela de Documentos\n    ");
        }));
        __builder.CloseComponent();
        // This closes the div opened at sequence 93. It is the last frame, and every Open call in
        // the method has been matched by a Close call by this point.
        __builder.CloseElement();
    }
}
