/*
 * Renders a fixed, Portuguese-language help page explaining how to search, create, edit and delete
 * cash accounts ("Contas Caixa"). BuildRenderTree writes a title, a divider, a paper card and a
 * back-link button. The card's content comes from BuildPaperContent, which adds an intro paragraph
 * and three expansion panels whose bodies are built by BuildConsultPanel, BuildEditPanel and
 * BuildDeletePanel. The page has no parameters or state, so every render produces the same tree.
 * Sequence numbers are hand-assigned and rise in markup order from 0 to 102 across all these
 * methods, including the nested fragments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais
{
    /// <summary>
    /// The router maps this path to the component; it is the page the cash-account screen at
    /// /contacaixa can link to, and the back button links there in turn.
    /// </summary>
    [Route("/ajudacontacaixa")]
    public class AjudaContaCaixaPage : ComponentBase
    {
        /// <summary>
        /// Each icon constant is raw SVG inner markup (path elements) rather than a component;
        /// MudBlazor icon parameters such as Icon and StartIcon take such strings and wrap them in
        /// an svg element.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";
        private const string BackIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

        /// <summary>
        /// Builds the tree by hand instead of from Razor markup. Blazor's diff matches frames
        /// between renders by sequence number, so each number must be a literal that stays the same
        /// on every render and rises within a builder; computed or reordered numbers would make the
        /// diff rebuild or mismatch frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            // AddComponentParameter sets a component parameter by name; the name must match a
            // parameter on MudText, or the component throws when parameters are applied.
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            // ChildContent is passed through AddAttribute with a cast because a lambda has no type
            // of its own; the cast makes it the RenderFragment delegate the parameter expects.
            // AddContent escapes its text, unlike the AddMarkupContent calls elsewhere.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
                title.AddContent(5, "Manual de Uso: Cadastro de Contas Caixa")));
            builder.CloseComponent();
            // Whitespace text frames stand in for the line breaks of Razor markup; they add no
            // visible content beyond normal HTML whitespace.
            builder.AddMarkupContent(6, "\n");

            builder.OpenComponent<MudDivider>(7);
            builder.AddComponentParameter(8, "Class", "mb-6");
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\n\n");

            builder.OpenComponent<MudPaper>(10);
            builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(12, "Elevation", 3);
            // A static method group fits the RenderFragment signature (takes a RenderTreeBuilder,
            // returns nothing), so the card's content needs no closure or instance state.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildPaperContent);
            builder.CloseComponent();
            // Numbering resumes at 93 because 14 through 92 are used by the fragments under the
            // paper card, keeping one unbroken sequence for the page.
            builder.AddMarkupContent(93, "\n\n");

            builder.OpenElement(94, "div");
            // The flex classes push the single button to the right edge of the row.
            builder.AddAttribute(95, "class", "d-flex justify-content-end");
            builder.OpenComponent<MudButton>(96);
            builder.AddComponentParameter(97, "Variant", Variant.Text);
            builder.AddComponentParameter(98, "Color", Color.Primary);
            // With Href set, MudButton renders as a link, so clicking it navigates to the
            // cash-account screen instead of raising a click event.
            builder.AddComponentParameter(99, "Href", "/contacaixa");
            builder.AddComponentParameter(100, "StartIcon", BackIcon);
            builder.AddAttribute(101, "ChildContent", (RenderFragment)(button =>
                button.AddMarkupContent(102, "\n        Ir para a tela de Contas Caixa\n    ")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes the card body: one intro paragraph, then an expansion-panel group with one panel
        /// each for searching, editing and deleting.
        /// </summary>
        private static void BuildPaperContent(RenderTreeBuilder paper)
        {
            paper.OpenComponent<MudText>(14);
            paper.AddComponentParameter(15, "Typo", Typo.body1);
            paper.AddComponentParameter(16, "Class", "mb-4");
            paper.AddAttribute(17, "ChildContent", (RenderFragment)(intro =>
            {
                intro.AddMarkupContent(18, "\n        A tela de ");
                // AddMarkupContent inserts its string as raw HTML, so the strong tags render as
                // bold and any edit must keep the tags balanced and the quotes escaped.
                intro.AddMarkupContent(19, "<strong>Contas Caixa</strong> permite gerir os \"caixas físicos\", fundos fixos ou \"caixinhas\" da empresa que não são necessariamente contas bancárias tradicionais. Cada Conta Caixa precisa de estar obrigatoriamente vinculada a uma Titularidade (a empresa ou pessoa responsável legalmente por aquele dinheiro).\n    ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(20, "\n\n    ");

            paper.OpenComponent<MudExpansionPanels>(21);
            // MultiExpansion lets several panels stay open at once; without it, opening one panel
            // collapses the others.
            paper.AddComponentParameter(22, "MultiExpansion", true);
            paper.AddAttribute(23, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(24);
                panels.AddComponentParameter(25, "Text", "1. Como Consultar Contas Caixa");
                panels.AddComponentParameter(26, "Icon", SearchIcon);
                // The panel body is delegated to a static builder that uses 28 to 42, which is why
                // the next frame here is numbered 43.
                panels.AddAttribute(27, "ChildContent", (RenderFragment)BuildConsultPanel);
                panels.CloseComponent();
                panels.AddMarkupContent(43, "\n\n        ");

                panels.OpenComponent<MudExpansionPanel>(44);
                panels.AddComponentParameter(45, "Text", "2. Como Cadastrar ou Editar");
                panels.AddComponentParameter(46, "Icon", EditIcon);
                // BuildEditPanel fills 48 to 62, so the following frame continues at 63.
                panels.AddAttribute(47, "ChildContent", (RenderFragment)BuildEditPanel);
                panels.CloseComponent();
                panels.AddMarkupContent(63, "\n\n        ");

                panels.OpenComponent<MudExpansionPanel>(64);
                panels.AddComponentParameter(65, "Text", "3. Regras de Exclusão");
                panels.AddComponentParameter(66, "Icon", DeleteIcon);
                // BuildDeletePanel uses 68 to 92, the last numbers before the top-level button
                // section at 93.
                panels.AddAttribute(67, "ChildContent", (RenderFragment)BuildDeletePanel);
                panels.CloseComponent();
            }));
            paper.CloseComponent();
        }

        /// <summary>
        /// Writes the search-help panel: a lead sentence, a list of the filter fields, then a
        /// paragraph about the Consultar and Limpar buttons and how the balance is colored.
        /// </summary>
        private static void BuildConsultPanel(RenderTreeBuilder panel)
        {
            panel.OpenComponent<MudText>(28);
            panel.AddComponentParameter(29, "Typo", Typo.body2);
            panel.AddComponentParameter(30, "Class", "mb-2");
            panel.AddAttribute(31, "ChildContent", (RenderFragment)(text =>
                text.AddMarkupContent(32, "\n                Utilize o painel de filtros na parte superior para encontrar uma conta específica:\n            ")));
            panel.CloseComponent();
            panel.AddMarkupContent(33, "\n            ");
            // The whole bulleted list is one markup frame, so Blazor's diff treats it as a single
            // unit; splitting it into several frames would require new sequence numbers.
            panel.AddMarkupContent(34, "<ul><li><strong>Conta:</strong> Busca pelo número de identificação exato da conta (ex: 0001).</li>\n                <li><strong>Nome da Conta:</strong> Pesquisa parcial ou completa pelo nome atribuído (ex: \"Caixinha do Escritório\").</li>\n                <li><strong>Titularidade:</strong> Permite procurar todas as contas caixa vinculadas a um determinado titular.</li>\n                <li><strong>Status:</strong> Filtra a listagem entre caixas que estão Ativos ou Inativos.</li></ul>\n            ");

            panel.OpenComponent<MudText>(35);
            panel.AddComponentParameter(36, "Typo", Typo.body2);
            panel.AddComponentParameter(37, "Class", "mt-2");
            panel.AddAttribute(38, "ChildContent", (RenderFragment)(text =>
            {
                // The paragraph is split across four markup frames, 39 to 42, so text and strong
                // tags alternate; together they must still form valid HTML.
                text.AddMarkupContent(39, "\n                Clique no botão ");
                text.AddMarkupContent(40, "<strong>Consultar</strong>. A tabela exibirá os resultados, e o ");
                text.AddMarkupContent(41, "<strong>Saldo Atual</strong> será destacado em azul (se positivo) ou vermelho (se estiver negativo). O botão ");
                text.AddMarkupContent(42, "<strong>Limpar</strong> restaura a lista completa.\n            ");
            }));
            panel.CloseComponent();
        }

        /// <summary>
        /// Writes the create/edit panel: which buttons open the form, a subtitle, then a list
        /// describing each form field and whether it is required.
        /// </summary>
        private static void BuildEditPanel(RenderTreeBuilder panel)
        {
            panel.OpenComponent<MudText>(48);
            panel.AddComponentParameter(49, "Typo", Typo.body2);
            panel.AddComponentParameter(50, "Class", "mb-2");
            panel.AddAttribute(51, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(52, "\n                Para abrir um novo caixa, clique no botão verde ");
                text.AddMarkupContent(53, "<strong>Nova Conta</strong>. Para alterar informações de um caixa existente, clique no botão amarelo ");
                text.AddMarkupContent(54, "<strong>Editar</strong>.\n            ");
            }));
            panel.CloseComponent();
            panel.AddMarkupContent(55, "\n            ");

            panel.OpenComponent<MudText>(56);
            // subtitle2 makes this line a small heading above the field list, spaced by the mt-3
            // and mb-1 margin classes.
            panel.AddComponentParameter(57, "Typo", Typo.subtitle2);
            panel.AddComponentParameter(58, "Class", "mt-3 mb-1");
            panel.AddAttribute(59, "ChildContent", (RenderFragment)(text =>
                text.AddMarkupContent(60, "Campos do Formulário:")));
            panel.CloseComponent();
            panel.AddMarkupContent(61, "\n            ");
            // The inline style reads MudBlazor's primary palette CSS variable, so the "Nota
            // Importante" label follows the active theme's primary color instead of a fixed color.
            panel.AddMarkupContent(62, "<ul><li><strong>Número da Conta:</strong> Numeração única (obrigatório). Se criar um novo, o sistema sugere um número sequencial automático, mas pode alterá-lo.</li>\n                <li><strong>Nome da Conta:</strong> O nome para identificar o fundo (ex: Fundo Fixo da Receção) (obrigatório).</li>\n                <li><strong>Titularidade Responsável:</strong> Selecione de quem é a responsabilidade legal/contabilística por este dinheiro. É obrigatório escolher um titular.</li>\n                <li><strong>Data de Inicialização:</strong> A data a partir da qual o caixa começou a ser controlado no sistema.</li>\n                <li><strong>Saldo Inicial:</strong> O valor em dinheiro com que o caixa começou. <br><span style=\"color: var(--mud-palette-primary);\">Nota Importante:</span> Quando cria a conta pela primeira vez, <strong>o Saldo Atual será igual ao Saldo Inicial</strong> automaticamente.</li>\n                <li><strong>Saldo Atual (Calculado):</strong> Este campo aparece apenas na Edição e é bloqueado (somente leitura). Ele reflete a soma do Saldo Inicial mais todas as entradas e saídas registadas no sistema.</li>\n                <li><strong>Ativo:</strong> Interruptor que define se a conta caixa está operacional e aberta a novos lançamentos.</li></ul>");
        }

        /// <summary>
        /// Writes the deletion panel: how to delete, a warning alert that deletion is blocked when
        /// movements exist, the list of linked records that block it, and a tip to deactivate
        /// instead.
        /// </summary>
        private static void BuildDeletePanel(RenderTreeBuilder panel)
        {
            panel.OpenComponent<MudText>(68);
            panel.AddComponentParameter(69, "Typo", Typo.body2);
            panel.AddComponentParameter(70, "Class", "mb-3");
            panel.AddAttribute(71, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(72, "\n                Para fechar e remover um caixa do sistema permanentemente, utilize o botão vermelho ");
                text.AddMarkupContent(73, "<strong>Excluir</strong>. O sistema irá solicitar uma confirmação, pois isto removerá o saldo configurado.\n            ");
            }));
            panel.CloseComponent();
            panel.AddMarkupContent(74, "\n            \n            ");

            panel.OpenComponent<MudAlert>(75);
            // Severity.Warning gives the alert MudBlazor's warning colors and icon, setting the
            // blocking rule apart from the plain paragraphs around it.
            panel.AddComponentParameter(76, "Severity", Severity.Warning);
            panel.AddAttribute(77, "ChildContent", (RenderFragment)(alert =>
                alert.AddMarkupContent(78, "<strong>Exclusão Bloqueada pelo Sistema:</strong> Para garantir que o dinheiro não \"desaparece\" do sistema sem rasto, é impossível eliminar uma Conta Caixa que possua movimentos.\n            ")));
            panel.CloseComponent();
            panel.AddMarkupContent(79, "\n            \n            ");

            panel.OpenComponent<MudText>(80);
            panel.AddComponentParameter(81, "Typo", Typo.body2);
            panel.AddComponentParameter(82, "Class", "mt-3");
            panel.AddAttribute(83, "ChildContent", (RenderFragment)(text =>
                text.AddMarkupContent(84, "\n                A eliminação será travada caso a conta caixa esteja vinculada a:\n            ")));
            panel.CloseComponent();
            panel.AddMarkupContent(85, "\n            ");
            // Another raw HTML list in a single frame; its four items name the record types
            // described as blocking deletion.
            panel.AddMarkupContent(86, "<ul><li><strong>Baixas de Títulos:</strong> Pagamentos ou recebimentos liquidados neste caixa.</li>\n                <li><strong>Movimentações Financeiras:</strong> Entradas e saídas avulsas manuais.</li>\n                <li><strong>Transferências:</strong> Dinheiro enviado para ou recebido de outras contas bancárias ou de caixa.</li>\n                <li><strong>Lançamentos Conciliados:</strong> Lançamentos que já passaram por conciliação bancária/financeira.</li></ul>\n            ");

            panel.OpenComponent<MudText>(87);
            panel.AddComponentParameter(88, "Typo", Typo.body2);
            // text-muted is added to the MudText class list to tone down the closing tip next to
            // the main instructions.
            panel.AddComponentParameter(89, "Class", "mt-3 text-muted");
            panel.AddAttribute(90, "ChildContent", (RenderFragment)(text =>
            {
                // The tip spans frames 91 and 92, the last numbers used under the paper card,
                // which is why BuildRenderTree continues at 93.
                text.AddMarkupContent(91, "<strong>Dica:</strong> Se o dinheiro de um caixa acabou ou o fundo físico foi extinto, não o elimine. Simplesmente faça uma transferência para zerar o saldo (se ainda houver) e, depois, clique em Editar e desmarque a chave ");
                text.AddMarkupContent(92, "<strong>Ativo</strong>. Isso preserva os dados históricos e impede o uso indevido no futuro.\n            ");
            }));
            panel.CloseComponent();
        }
    }
}
