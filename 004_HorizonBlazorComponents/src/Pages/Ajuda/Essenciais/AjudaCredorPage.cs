#pragma warning disable 1591

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais
{
    using System;
    using Microsoft.AspNetCore.Components;
    using System.Net.Http;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using MudBlazor;
    using Horizon.Blazor;
    using Horizon.Blazor.Components;

    /// <summary>
    /// The router matches the path /ajudacredor to this component. No route parameters are
    /// declared, so the page needs no input to render.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/ajudacredor")]
    public class AjudaCredorPage : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Describes the whole page as render frames on one builder. Every OpenComponent or
        /// OpenElement has a matching CloseComponent or CloseElement. Parameters and attributes for
        /// a component must be added after its Open call and before any child content or the Close
        /// call, or the builder throws. The integer passed to each call is a sequence number that
        /// Blazor's diffing uses to match frames between renders. The numbers here rise from 0 to
        /// 101 across all nested fragments, and each must stay fixed at its position.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudText>(0);
            // TypeCheck only passes the value through with its static type enforced, so Typo.h4
            // reaches MudText unchanged and styles the title as a level-4 heading.
            __builder.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
            // mb-4 is a MudBlazor spacing class for bottom margin, which separates the title from
            // the divider.
            __builder.AddComponentParameter(2, "Class", (object)("mb-4"));
            __builder.AddComponentParameter(3, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
            // ChildContent is supplied as a RenderFragment lambda with its own builder. It runs
            // when MudText renders its body, not when this line executes.
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // AddContent adds text that is HTML-encoded, unlike the AddMarkupContent calls
                // below, which insert their strings as raw markup.
                __builder2.AddContent(5, "Manual de Uso: Cadastro de Credores");
            }
            ));
            __builder.CloseComponent();
            // The newline strings between components become whitespace text nodes. They do not
            // change the layout meaningfully.
            __builder.AddMarkupContent(6, "\n");
            __builder.OpenComponent<global::MudBlazor.MudDivider>(7);
            __builder.AddComponentParameter(8, "Class", (object)("mb-6"));
            __builder.CloseComponent();
            __builder.AddMarkupContent(9, "\n\n");
            // The paper card wraps the intro and all three panels. Its class gives padding on all
            // sides plus a bottom margin before the button row.
            __builder.OpenComponent<global::MudBlazor.MudPaper>(10);
            __builder.AddComponentParameter(11, "Class", (object)("pa-6 mb-6"));
            // Elevation 3 sets the card's shadow depth. The int TypeCheck only enforces that the
            // literal is passed as Int32.
            __builder.AddComponentParameter(12, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
            __builder.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudText>(14);
                __builder2.AddComponentParameter(15, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                __builder2.AddComponentParameter(16, "Class", (object)("mb-4"));
                // The paragraph is split into two markup chunks. The second chunk carries a strong
                // tag, which renders bold only because AddMarkupContent does not encode HTML.
                __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(18, "\n        A tela de ");
                    // The intro text describes what the creditor register is for. It stays text
                    // only, and the page itself links to nothing besides the final button.
                    __builder3.AddMarkupContent(19, "<strong>Credores</strong> destina-se ao registo de fornecedores, prestadores de serviços, funcionários ou qualquer pessoa física ou jurídica a quem a sua empresa necessite de realizar pagamentos. Este cadastro é fundamental para a criação de contas a pagar e gestão das saídas financeiras.\n    ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\n\n    ");
                __builder2.OpenComponent<global::MudBlazor.MudExpansionPanels>(21);
                // MultiExpansion set to true lets several panels stay open together. Without it,
                // opening one panel would collapse the others.
                __builder2.AddComponentParameter(22, "MultiExpansion", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(24);
                    // The panel header shows the Text parameter. The numeric prefix in the string
                    // is the only thing that orders the three panels visually, alongside their
                    // sequence in the tree.
                    __builder3.AddComponentParameter(25, "Text", (object)("1. Como Consultar Credores"));
                    // Icons.Material.Filled.Search is an SVG path string, which is why the
                    // TypeCheck is against String rather than an icon type.
                    __builder3.AddComponentParameter(26, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(global::MudBlazor.Icons.Material.Filled.Search));
                    __builder3.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(28);
                        __builder4.AddComponentParameter(29, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(30, "Class", (object)("mb-2"));
                        __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The intro line for the search panel ends with a colon, leading into
                            // the list of filter fields added two frames later.
                            __builder5.AddMarkupContent(32, "\n                Utilize o painel superior para filtrar e localizar credores já introduzidos no sistema:\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(33, "\n            ");
                        // The list is a single raw markup frame, so all four items form one unit
                        // in diffing. Its text says the CPF/CNPJ mask depends on the chosen Tipo,
                        // that Tipo filters to F, J or all records, and that Nome matches any part
                        // of the name. This page does not implement those filters; it only
                        // describes them.
                        __builder4.AddMarkupContent(34, "<ul><li><strong>Código:</strong> Permite a pesquisa pelo número de identificação exato do credor.</li>\n                <li><strong>Nome / Razão Social:</strong> Busca por qualquer parte do nome do fornecedor.</li>\n                <li><strong>CPF / CNPJ:</strong> Pesquisa pelo documento oficial. A máscara formata-se automaticamente se definir o \"Tipo\" no campo ao lado.</li>\n                <li><strong>Tipo:</strong> Filtra a listagem para exibir apenas Pessoas Físicas (F), Pessoas Jurídicas (J) ou Todos os registos.</li></ul>\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(35);
                        __builder4.AddComponentParameter(36, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(37, "Class", (object)("mt-2"));
                        __builder4.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // Three consecutive markup frames make up one sentence, with bold
                            // button names (Consultar, Limpar) kept in separate chunks.
                            __builder5.AddMarkupContent(39, "\n                Após inserir os dados desejados, clique em ");
                            __builder5.AddMarkupContent(40, "<strong>Consultar</strong>. Para voltar a ver a lista completa, clique em ");
                            __builder5.AddMarkupContent(41, "<strong>Limpar</strong>.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(43);
                    // The second panel uses the Edit icon and covers creating a record via Novo
                    // Credor and editing one via the row's Editar button.
                    __builder3.AddComponentParameter(44, "Text", (object)("2. Como Cadastrar ou Editar"));
                    __builder3.AddComponentParameter(45, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(global::MudBlazor.Icons.Material.Filled.Edit));
                    __builder3.AddAttribute(46, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(47);
                        __builder4.AddComponentParameter(48, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(49, "Class", (object)("mb-2"));
                        __builder4.AddAttribute(50, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(51, "\n                Para adicionar um novo fornecedor, clique no botão verde ");
                            __builder5.AddMarkupContent(52, "<strong>Novo Credor</strong>. Para corrigir os dados de um já existente, clique no botão amarelo ");
                            __builder5.AddMarkupContent(53, "<strong>Editar</strong> na respetiva linha da grelha.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(54, "\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(55);
                        // subtitle2 gives the Campos do Formulário heading a smaller style than
                        // the panel header. Its mt-3 mb-1 classes space it from the paragraph
                        // above and the list below.
                        __builder4.AddComponentParameter(56, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                        __builder4.AddComponentParameter(57, "Class", (object)("mt-3 mb-1"));
                        __builder4.AddAttribute(58, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(59, "Campos do Formulário:");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(60, "\n            ");
                        // This list documents each form field. It says Código is a system-assigned
                        // number of up to four digits that cannot be edited, Nome is required, and
                        // the Ativo switch hides an inactive creditor from daily operations. These
                        // statements describe behaviour of the creditor form, not of this
                        // component.
                        __builder4.AddMarkupContent(61, "<ul><li><strong>Código:</strong> Número sequencial gerado automaticamente pelo sistema (até 4 dígitos). Este campo é protegido e não pode ser preenchido ou alterado manualmente.</li>\n                <li><strong>Tipo:</strong> Indica se o credor é Pessoa Física ou Jurídica. A seleção deste campo muda o formato exigido no campo de CPF/CNPJ.</li>\n                <li><strong>Nome / Razão Social:</strong> Nome oficial do credor ou fornecedor (preenchimento obrigatório).</li>\n                <li><strong>Nome Fantasia / Apelido:</strong> Nome comercial pelo qual o fornecedor é conhecido no mercado.</li>\n                <li><strong>Contactos e Morada:</strong> E-mail, Celular, Telefone, Logradouro, Bairro, Cidade, etc. (dados importantes para manter o cadastro do fornecedor completo).</li>\n                <li><strong>Ativo:</strong> Interruptor que define se este credor está disponível para receber novos lançamentos de pagamentos. Desativar a opção oculta o credor nas operações diárias do sistema.</li></ul>");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudExpansionPanel>(63);
                    // The third panel covers deleting a record and uses the DeleteForever icon.
                    __builder3.AddComponentParameter(64, "Text", (object)("3. Regras de Exclusão"));
                    __builder3.AddComponentParameter(65, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(global::MudBlazor.Icons.Material.Filled.DeleteForever));
                    __builder3.AddAttribute(66, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(67);
                        __builder4.AddComponentParameter(68, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(69, "Class", (object)("mb-3"));
                        __builder4.AddAttribute(70, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(71, "\n                Para eliminar o registo de um credor, clique no botão vermelho ");
                            // The text states that deletion asks for confirmation first. Any such
                            // dialog belongs to the creditor screen, not to this page.
                            __builder5.AddMarkupContent(72, "<strong>Excluir</strong>. O sistema irá solicitar uma confirmação para garantir que a ação não foi acidental.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(73, "\n            \n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudAlert>(74);
                        // Severity.Warning makes MudAlert show the blocked-deletion rule with
                        // warning colouring and icon, so it stands out from the plain body2
                        // paragraphs around it.
                        __builder4.AddComponentParameter(75, "Severity", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Severity>(global::MudBlazor.Severity.Warning));
                        __builder4.AddAttribute(76, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The alert explains that creditors already used in financial
                            // movements cannot be deleted. The list after the next paragraph names
                            // the two cases that trigger the block.
                            __builder5.AddMarkupContent(77, "<strong>Exclusão Bloqueada pelo Sistema:</strong> Para proteger a rastreabilidade das despesas e o histórico de pagamentos, o sistema proíbe a exclusão de credores que já tenham sido utilizados em movimentações financeiras.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(78, "\n            \n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(79);
                        __builder4.AddComponentParameter(80, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        __builder4.AddComponentParameter(81, "Class", (object)("mt-3"));
                        __builder4.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(83, "\n                O bloqueio entrará em vigor se o credor estiver vinculado a:\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(84, "\n            ");
                        // The two listed links that block deletion are accounts-payable entries
                        // and advances paid to the creditor.
                        __builder4.AddMarkupContent(85, "<ul><li><strong>Títulos a Pagar:</strong> Quaisquer despesas, faturas ou boletos lançados no sistema em nome deste credor.</li>\n                <li><strong>Adiantamentos a Credores:</strong> Valores que foram pagos antecipadamente a este fornecedor.</li></ul>\n            ");
                        __builder4.OpenComponent<global::MudBlazor.MudText>(86);
                        __builder4.AddComponentParameter(87, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                        // text-muted is added alongside mt-3, so the tip reads as a secondary
                        // note.
                        __builder4.AddComponentParameter(88, "Class", (object)("mt-3 text-muted"));
                        __builder4.AddAttribute(89, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The tip recommends unticking Ativo instead of deleting. Its second
                            // chunk says this keeps old records while preventing new expenses for
                            // that creditor.
                            __builder5.AddMarkupContent(90, "<strong>Dica:</strong> Se já não faz negócios com um determinado fornecedor, evite a exclusão. Clique em Editar e desmarque a opção ");
                            __builder5.AddMarkupContent(91, "<strong>Ativo</strong>. Desta forma, preserva todas as contas antigas no sistema, mas impede que a equipa lance novas despesas em nome dele.\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                // Closes MudExpansionPanels. The next Close call ends the paper card, after which
                // the builder is back at the top level of the page.
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(92, "\n\n");
            // A plain div wraps the button so the class string can position it. This div is the
            // only element on the page opened with OpenElement rather than OpenComponent, and
            // CloseElement must end it.
            __builder.OpenElement(93, "div");
            __builder.AddAttribute(94, "class", "d-flex justify-content-end");
            __builder.OpenComponent<global::MudBlazor.MudButton>(95);
            // Variant.Text draws the button without a filled background or outline, so it reads as
            // a link-styled action.
            __builder.AddComponentParameter(96, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Text));
            __builder.AddComponentParameter(97, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
            // Setting Href makes MudButton navigate to /credor when clicked. No click handler is
            // needed, which is why the page has no event code.
            __builder.AddComponentParameter(98, "Href", (object)"/credor");
            // StartIcon puts the back-arrow icon before the label, matching the button's purpose
            // of returning to the creditor screen.
            __builder.AddComponentParameter(99, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(global::MudBlazor.Icons.Material.Filled.ArrowBack));
            __builder.AddAttribute(100, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The label includes surrounding newlines and spaces from the markup string. HTML
                // collapses that whitespace when it renders.
                __builder2.AddMarkupContent(101, "\n        Ir para a tela de Credores\n    ");
            }
            ));
            __builder.CloseComponent();
            // This CloseElement ends the div, which balances the last open frame. Leaving any Open
            // call unmatched would make the builder fail when the render tree is validated.
            __builder.CloseElement();
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
