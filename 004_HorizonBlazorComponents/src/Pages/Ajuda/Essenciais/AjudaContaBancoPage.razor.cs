/*
 * Renders a fixed help page for the bank-account register screen, covering how to search accounts,
 * how to fill the create/edit form and which linked records block deletion. The class has no
 * fields, parameters or handlers and overrides only BuildRenderTree, so every render emits the
 * same tree. That tree holds a heading and divider, then a paper card with an intro paragraph, a
 * prerequisites alert and three expandable sections, then a link button to the bank-account
 * screen. All text is inserted as literal HTML markup, and each frame carries a constant sequence
 * number that Blazor's diffing uses to pair frames between renders.
 */
using Microsoft.AspNetCore.Components;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// The router maps the path /ajudacontabanco to this page. It declares no route or query
/// parameters, so the output never varies with the URL.
/// </summary>
[Route("/ajudacontabanco")]
public class AjudaContaBancoPage : ComponentBase
{
    /// <summary>
    /// Writes the whole UI into the builder in document order. Each Open call must be matched by a
    /// Close call of the same kind, and parameters or attributes must be added right after their
    /// Open and before any child frame, otherwise the builder throws or nests later content under
    /// the wrong parent. The first argument of each call is a sequence number: literal, unique
    /// within this method and ascending in source order. Blazor compares these numbers across
    /// renders to match frames, so an edit should add new numbers rather than renumber or reuse
    /// existing ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Page title: a MudText with h4 typography in the theme's primary color. Its text arrives
        // as a ChildContent fragment rather than as a string parameter.
        __builder.OpenComponent<global::MudBlazor.MudText>(0);
        // TypeCheck<T> only fixes the static type of the value, so a value of the wrong type fails
        // to build. The result is then boxed to object because component parameters are passed
        // untyped.
        __builder.AddComponentParameter(1, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
        __builder.AddComponentParameter(2, "Class", (object)"mb-4");
        __builder.AddComponentParameter(3, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        // ChildContent is a RenderFragment lambda with its own builder. It runs when MudText
        // renders its content, not while this method runs, yet its sequence numbers continue the
        // same series as the outer frames.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            // Markup content is inserted as raw HTML without encoding, so any tags inside these
            // strings become real elements.
            __builder2.AddMarkupContent(5, "Manual de Uso: Cadastro de Contas Bancárias");
        }
        ));
        // Closes the heading. The divider, the card and the button div that follow are all
        // top-level siblings of it.
        __builder.CloseComponent();
        // Adds only a newline between siblings and carries no visible content.
        __builder.AddMarkupContent(6, "\n");
        // Horizontal divider under the heading, with a larger bottom margin class that separates
        // it from the card.
        __builder.OpenComponent<global::MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", (object)"mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // The paper card groups all the help content. Its Class string sets padding and bottom
        // margin, and Elevation 3 sets its shadow depth.
        __builder.OpenComponent<global::MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", (object)"pa-6 mb-6");
        __builder.AddComponentParameter(12, "Elevation", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
        __builder.AddAttribute(13, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            // Intro paragraph in body1 typography, stating what the bank-account screen manages
            // and what keeping this register allows.
            __builder2.OpenComponent<global::MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
            __builder2.AddComponentParameter(16, "Class", (object)"mb-4");
            __builder2.AddAttribute(17, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // The opening phrase and the bold screen name are two separate markup calls with
                // their own sequence numbers. They render as adjacent nodes inside one paragraph.
                __builder3.AddMarkupContent(18, "\n        A tela de ");
                __builder3.AddMarkupContent(19, "<strong>Contas Bancárias</strong> serve para gerir as contas correntes, poupanças ou contas de investimento da sua empresa. Através deste registo, o sistema consegue conciliar extratos, controlar saldos e associar transferências e cartões de crédito.\n    ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n    \n    ");
            // Info-severity alert naming the records that must already exist before an account can
            // be created: the bank and the ownership record, each on its own screen.
            __builder2.OpenComponent<global::MudBlazor.MudAlert>(21);
            __builder2.AddComponentParameter(22, "Severity", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Severity>(global::MudBlazor.Severity.Info));
            __builder2.AddComponentParameter(23, "Class", (object)"mb-4");
            __builder2.AddAttribute(24, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.AddMarkupContent(25, "<strong>Pré-requisitos:</strong> Antes de criar uma Conta Bancária, certifique-se de que já cadastrou o ");
                __builder3.AddMarkupContent(26, "<strong>Banco</strong> (ex: Itaú, Inter, Bradesco) na tela de Bancos e a ");
                __builder3.AddMarkupContent(27, "<strong>Titularidade</strong> (Pessoa ou Empresa) na tela de Titularidades.\n    ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(28, "\n\n    ");
            __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(29);
            // MultiExpansion true lets several panels stay open at once instead of closing the
            // others when one opens.
            __builder2.AddComponentParameter(30, "MultiExpansion", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(31, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // First panel, about searching. Text is the header label, and Icon takes the
                // Material icon as a string, which is why it goes through TypeCheck<string>.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(32);
                __builder3.AddComponentParameter(33, "Text", (object)"1. Como Consultar Contas Bancárias");
                __builder3.AddComponentParameter(34, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MudBlazor.Icons.Material.Filled.Search));
                __builder3.AddAttribute(35, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(36);
                    __builder4.AddComponentParameter(37, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(38, "Class", (object)"mb-2");
                    __builder4.AddAttribute(39, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(40, "\n                Na secção superior, utilize o painel de filtros para localizar uma conta que já está no sistema:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(41, "\n            ");
                    // The filter list is one markup block of ul and li items. It describes filters
                    // for bank, exact account number, branch name, holder and status (active,
                    // inactive or all).
                    __builder4.AddMarkupContent(42, "<ul><li><strong>Banco:</strong> Filtre pelo nome da instituição financeira (ex: Bradesco, Itaú).</li>\n                <li><strong>Conta:</strong> Pesquisa pelo número exato da conta corrente.</li>\n                <li><strong>Agência:</strong> Pesquisa pelo nome dado à agência (ex: Agência Centro).</li>\n                <li><strong>Titularidade:</strong> Encontre todas as contas que pertencem a um mesmo titular.</li>\n                <li><strong>Status:</strong> Escolha exibir apenas as contas Ativas, Inativas ou Todos os registos.</li></ul>\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(43);
                    __builder4.AddComponentParameter(44, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(45, "Class", (object)"mt-2");
                    __builder4.AddAttribute(46, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(47, "\n                Clique em ");
                        __builder5.AddMarkupContent(48, "<strong>Consultar</strong> para ver os resultados na tabela. O ");
                        // Per this text, the listing screen shows the current balance in blue when
                        // positive and in red when negative. This page only states the rule and
                        // computes no balance.
                        __builder5.AddMarkupContent(49, "<strong>Saldo Atual</strong> será destacado a azul se estiver positivo e a vermelho se estiver negativo.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(50, "\n\n        ");
                // Second panel, about creating and editing. It holds an intro paragraph, a
                // subheading and the list of form fields.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(51);
                __builder3.AddComponentParameter(52, "Text", (object)"2. Como Cadastrar ou Editar");
                __builder3.AddComponentParameter(53, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MudBlazor.Icons.Material.Filled.Edit));
                __builder3.AddAttribute(54, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(55);
                    __builder4.AddComponentParameter(56, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(57, "Class", (object)"mb-2");
                    __builder4.AddAttribute(58, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(59, "\n                Para adicionar uma nova conta, clique no botão verde ");
                        __builder5.AddMarkupContent(60, "<strong>Nova Conta Bancária</strong>. Para corrigir ou alterar os dados de uma conta, clique em ");
                        __builder5.AddMarkupContent(61, "<strong>Editar</strong> na respetiva linha da listagem.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(62, "\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(63);
                    // subtitle2 typography marks the form-fields subheading. The mt-3 mb-1 margins
                    // keep it close to the list below it.
                    __builder4.AddComponentParameter(64, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                    __builder4.AddComponentParameter(65, "Class", (object)"mt-3 mb-1");
                    __builder4.AddAttribute(66, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(67, "Campos do Formulário:");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(68, "\n            ");
                    // The field list marks which fields are required. It notes that the current
                    // balance equals the initial balance on first save, and that the
                    // current-balance field appears only in edit mode as a read-only sum of the
                    // initial balance and posted entries. The inline span takes its color from the
                    // CSS variable --mud-palette-primary, so it follows the active MudBlazor
                    // theme.
                    __builder4.AddMarkupContent(69, "<ul><li><strong>Instituição Financeira (Banco):</strong> Selecione a que banco esta conta pertence (Obrigatório).</li>\n                <li><strong>Titularidade Responsável:</strong> Selecione de quem é o dinheiro ou a responsabilidade legal sobre a conta (Obrigatório).</li>\n                <li><strong>Nº Agência e Nome da Agência:</strong> Insira o número da agência (ex: 1234-5) e o nome comercial dela (Obrigatório).</li>\n                <li><strong>Nº Conta:</strong> O número da sua conta incluindo o dígito verificador (Obrigatório).</li>\n                <li><strong>Data de Inicialização:</strong> A data em que começou a controlar o saldo desta conta no sistema.</li>\n                <li><strong>Saldo Inicial:</strong> O valor que a conta tinha na data de inicialização. <br><span style=\"color: var(--mud-palette-primary);\">Nota Importante:</span> Ao guardar a conta pela primeira vez, o <strong>Saldo Atual será igual ao Saldo Inicial</strong>.</li>\n                <li><strong>Saldo Atual (Calculado):</strong> Este campo apenas aparece em modo de Edição. É um campo apenas de leitura que exibe a soma do saldo inicial com todos os lançamentos bancários registados.</li>\n                <li><strong>Ativa:</strong> Chave que define se a conta bancária está operacional e pode ser escolhida nos lançamentos do dia a dia.</li></ul>");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(70, "\n\n        ");
                // Third panel, on deletion rules, using the DeleteForever icon. The header
                // numbering in the three Text values is literal text, so adding a panel means
                // renumbering those strings by hand.
                __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(71);
                __builder3.AddComponentParameter(72, "Text", (object)"3. Regras de Exclusão e Segurança");
                __builder3.AddComponentParameter(73, "Icon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MudBlazor.Icons.Material.Filled.DeleteForever));
                __builder3.AddAttribute(74, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<global::MudBlazor.MudText>(75);
                    __builder4.AddComponentParameter(76, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(77, "Class", (object)"mb-3");
                    __builder4.AddAttribute(78, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(79, "\n                Para eliminar permanentemente o registo de uma conta bancária, clique no botão vermelho ");
                        __builder5.AddMarkupContent(80, "<strong>Excluir</strong>. Uma janela de confirmação irá aparecer.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(81, "\n            \n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudAlert>(82);
                    // Warning severity sets this alert apart from the info alert above. It says
                    // deletion is refused for any account with history or links.
                    __builder4.AddComponentParameter(83, "Severity", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Severity>(global::MudBlazor.Severity.Warning));
                    __builder4.AddAttribute(84, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(85, "<strong>Exclusão Bloqueada pelo Sistema:</strong> Para não perder o rasto do seu dinheiro e corromper o fluxo de caixa, o sistema recusa a eliminação de qualquer conta bancária que possua histórico ou associações.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(86, "\n            \n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(87);
                    __builder4.AddComponentParameter(88, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(89, "Class", (object)"mt-3");
                    __builder4.AddAttribute(90, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(91, "\n                A exclusão será bloqueada se a conta bancária possuir:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(92, "\n            ");
                    // Lists the four blocking conditions: linked credit cards, reconciled receipts
                    // or payments, payables or receivables settled through the account, and
                    // completed movements or transfers.
                    __builder4.AddMarkupContent(93, "<ul><li><strong>Cartões de Crédito</strong> registados e vinculados a ela.</li>\n                <li><strong>Lançamentos Conciliados:</strong> Recebimentos ou pagamentos que já passaram pelo processo de conciliação bancária.</li>\n                <li><strong>Baixas de Títulos:</strong> Contas a pagar ou receber liquidadas utilizando esta conta.</li>\n                <li><strong>Movimentações e Transferências:</strong> Entradas, saídas avulsas ou transferências para outras contas já realizadas.</li></ul>\n            ");
                    __builder4.OpenComponent<global::MudBlazor.MudText>(94);
                    __builder4.AddComponentParameter(95, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                    // The Class string combines a top margin with a muted text class. MudText
                    // passes the whole string through to its rendered element.
                    __builder4.AddComponentParameter(96, "Class", (object)"mt-3 text-muted");
                    __builder4.AddAttribute(97, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        // The tip says a closed account should have its balance zeroed and its
                        // Ativa switch turned off rather than be deleted. That keeps past reports
                        // correct while blocking new entries.
                        __builder5.AddMarkupContent(98, "<strong>Dica Essencial:</strong> Se encerrou a sua conta no banco (ex: Banco Inter ou C6 Empresas), ");
                        __builder5.AddMarkupContent(99, "<strong>não a elimine do sistema</strong>. Simplesmente garanta que o saldo esteja zerado, clique em Editar e desmarque a chave ");
                        __builder5.AddMarkupContent(100, "<strong>Ativa</strong>. Isso mantém todos os relatórios do passado corretos, mas impede qualquer utilizador de continuar a lançar despesas nela no futuro.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Closes the paper card. The two closes just before it end the third panel and then the
        // panel group, in the reverse order of opening.
        __builder.CloseComponent();
        __builder.AddMarkupContent(101, "\n\n");
        // A plain HTML div, opened with OpenElement rather than as a component, wraps the button.
        // Its class goes in through AddAttribute because HTML elements take attributes, not
        // component parameters.
        __builder.OpenElement(102, "div");
        __builder.AddAttribute(103, "class", "d-flex justify-content-end");
        // Text-variant button in the primary color. With Href set, MudButton renders as a link, so
        // the click navigates with no handler in this class.
        __builder.OpenComponent<global::MudBlazor.MudButton>(104);
        __builder.AddComponentParameter(105, "Variant", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
        __builder.AddComponentParameter(106, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
        // A relative path, so it resolves against the app's base address just as the page's own
        // route does.
        __builder.AddComponentParameter(107, "Href", (object)"/contabanco");
        // StartIcon puts the back-arrow icon before the label text.
        __builder.AddComponentParameter(108, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MudBlazor.Icons.Material.Filled.ArrowBack));
        __builder.AddAttribute(109, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.AddMarkupContent(110, "\n        Ir para a tela de Contas Bancárias\n    ");
        }
        ));
        __builder.CloseComponent();
        // CloseComponent above ends the button and CloseElement here ends the div. Each close must
        // match the kind of frame opened, or the builder's nesting breaks.
        __builder.CloseElement();
    }
}
