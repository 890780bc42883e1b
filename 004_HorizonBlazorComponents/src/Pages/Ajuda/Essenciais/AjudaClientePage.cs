/*
 * Renders a fixed help page at /ajudacliente that explains, in Portuguese, how the client registry
 * screen is searched, filled in and cleared of records. The single BuildRenderTree override emits
 * the whole tree in order: a title, a divider, a paper card holding an intro paragraph and three
 * expandable panels, then a link button to /cliente. The component stores no fields and reads no
 * parameters, so every render produces the same frames. Each nested section is handed over as a
 * ChildContent RenderFragment lambda with its own builder, and every Open call is matched by a
 * Close inside that same lambda.
 */
using Microsoft.AspNetCore.Components;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// The Route attribute lets the router map the path /ajudacliente to this component; without it the
/// page could only be shown by embedding it in another component.
/// </summary>
[Route("/ajudacliente")]
public class AjudaClientePage : ComponentBase
{
    /// <summary>
    /// The first argument of every builder call is a sequence number that stays a literal constant,
    /// unique and increasing through the whole method, even inside the nested lambdas (0 up to
    /// 101). Between renders the diff matches frames by these numbers, so reusing or reordering
    /// them makes it treat frames as new or mismatched.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Component parameters must be added directly after OpenComponent and before any child
        // frame; adding one after content throws at render time.
        __builder.OpenComponent<MudBlazor.MudText>(0);
        // TypeCheck returns its argument unchanged and only pins the compile-time type, so passing
        // a value of the wrong type fails to build rather than failing at runtime.
        __builder.AddComponentParameter(1, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h4));
        __builder.AddComponentParameter(2, "Class", "mb-4");
        __builder.AddComponentParameter(3, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
        // The child content is a RenderFragment delegate passed as the ChildContent attribute;
        // MudText invokes it later when it renders its body, writing into its own builder
        // (__builder2), not into the outer one.
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // AddContent HTML-encodes its text, unlike the AddMarkupContent calls used elsewhere
            // for strings carrying tags.
            __builder2.AddContent(5, "Manual de Uso: Cadastro de Clientes");
        }
        ));
        __builder.CloseComponent();
        // Newline-only markup between components becomes plain whitespace text in the output;
        // removing it changes spacing only, not structure.
        __builder.AddMarkupContent(6, "\n");
        __builder.OpenComponent<MudBlazor.MudDivider>(7);
        __builder.AddComponentParameter(8, "Class", "mb-6");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\n\n");
        // The paper card wraps the intro text and all three panels; its ChildContent lambda below
        // runs until the CloseComponent before the button section.
        __builder.OpenComponent<MudBlazor.MudPaper>(10);
        __builder.AddComponentParameter(11, "Class", "pa-6 mb-6");
        // Elevation is an int parameter on MudPaper, so the literal 3 goes through TypeCheck<int>
        // rather than as a string.
        __builder.AddComponentParameter(12, "Elevation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(3));
        __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<MudBlazor.MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body1));
            __builder2.AddComponentParameter(16, "Class", "mb-4");
            __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddMarkupContent(18, "\n        A tela de ");
                // AddMarkupContent inserts the string as raw HTML, so the strong tags render as
                // bold. The text is not escaped, so any edit must keep it well-formed markup.
                __builder3.AddMarkupContent(19, "<strong>Clientes</strong> destina-se ao registo das pessoas físicas ou jurídicas que adquirem produtos ou serviços da sua empresa. Este cadastro é a base para gerar receitas, emitir faturas e gerir adiantamentos no sistema.\n    ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n\n    ");
            __builder2.OpenComponent<MudBlazor.MudExpansionPanels>(21);
            // MultiExpansion set to true lets several panels stay open at once; with false,
            // opening one panel would collapse the others.
            __builder2.AddComponentParameter(22, "MultiExpansion", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(24);
                // Text sets the panel header label; the numbering 1 to 3 is part of the literal
                // text, not computed.
                __builder3.AddComponentParameter(25, "Text", "1. Como Consultar Clientes");
                // Icon takes SVG path markup as a string, which MudBlazor draws beside the header
                // text.
                __builder3.AddComponentParameter(26, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.990 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z""/>".Replace("11.990", "11.99")));
                __builder3.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudText>(28);
                    __builder4.AddComponentParameter(29, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(30, "Class", "mb-2");
                    __builder4.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(32, "\n                Utilize o painel superior para filtrar e localizar clientes que já foram registados:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(33, "\n            ");
                    // The search filters are listed as one markup block. Its wording describes the
                    // client screen, so changing that screen's filters means updating this text by
                    // hand.
                    __builder4.AddMarkupContent(34, "<ul><li><strong>Código:</strong> Pesquisa pelo número identificador (ex: 0001).</li>\n                <li><strong>Nome / Razão Social:</strong> Busca por qualquer parte do nome do cliente.</li>\n                <li><strong>CPF / CNPJ:</strong> Pesquisa pelo documento oficial. A máscara de formatação ajusta-se automaticamente caso selecione o Tipo (Física ou Jurídica) no campo ao lado.</li>\n                <li><strong>Tipo:</strong> Permite filtrar a lista para exibir apenas Pessoas Físicas (F), Pessoas Jurídicas (J) ou Todos.</li></ul>\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(35);
                    __builder4.AddComponentParameter(36, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(37, "Class", "mt-2");
                    __builder4.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(39, "\n                Após preencher os dados, clique em ");
                        // The sentence is split across three markup frames (39 to 41) around the
                        // strong labels; each piece renders in order inside one MudText.
                        __builder5.AddMarkupContent(40, "<strong>Consultar</strong>. Para remover os filtros e ver todos os clientes, clique em ");
                        __builder5.AddMarkupContent(41, "<strong>Limpar</strong>.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(42, "\n\n        ");
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(43);
                __builder3.AddComponentParameter(44, "Text", "2. Como Cadastrar ou Editar");
                // Like the other panels, this one gets its SVG path string through
                // TypeCheck<string>, so the parameter stays typed as a string.
                __builder3.AddComponentParameter(45, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z""/>"));
                __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudText>(47);
                    __builder4.AddComponentParameter(48, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(49, "Class", "mb-2");
                    __builder4.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(51, "\n                Para adicionar um novo cliente, clique no botão verde ");
                        __builder5.AddMarkupContent(52, "<strong>Novo Cliente</strong>. Para corrigir ou atualizar os dados de um cliente existente, clique no botão amarelo ");
                        __builder5.AddMarkupContent(53, "<strong>Editar</strong> na respetiva linha da tabela.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(54, "\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(55);
                    __builder4.AddComponentParameter(56, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.subtitle2));
                    __builder4.AddComponentParameter(57, "Class", "mt-3 mb-1");
                    __builder4.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(59, "Campos do Formulário:");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(60, "\n            ");
                    // The form fields are described in a single raw HTML list. The four-digit code
                    // limit and the effect of the Ativo switch are stated here as text only;
                    // nothing on this page enforces them.
                    __builder4.AddMarkupContent(61, "<ul><li><strong>Código:</strong> Gerado sequencialmente de forma automática pelo sistema (máximo de 4 dígitos). Este campo encontra-se bloqueado e não pode ser editado manualmente.</li>\n                <li><strong>Tipo:</strong> Define se o cliente é Pessoa Física ou Jurídica. A sua escolha altera automaticamente a formatação do campo CPF/CNPJ.</li>\n                <li><strong>Nome / Razão Social:</strong> Nome oficial do cliente (obrigatório).</li>\n                <li><strong>Nome Fantasia / Apelido:</strong> Nome comercial ou como o cliente é conhecido.</li>\n                <li><strong>Contactos e Morada:</strong> E-mail, Celular, Logradouro, Número, Bairro, Cidade, etc. (campos opcionais para enriquecer o perfil).</li>\n                <li><strong>Ativo:</strong> Interruptor que determina se o cliente pode ser utilizado em novos lançamentos financeiros. Desativar esta opção oculta o cliente nas listagens do dia a dia.</li></ul>");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(62, "\n\n        ");
                __builder3.OpenComponent<MudBlazor.MudExpansionPanel>(63);
                __builder3.AddComponentParameter(64, "Text", "3. Regras de Exclusão");
                // This icon string holds two empty full-size paths before the visible one; all
                // three are passed to the panel unchanged.
                __builder3.AddComponentParameter(65, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z""/>"));
                __builder3.AddAttribute(66, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudText>(67);
                    __builder4.AddComponentParameter(68, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(69, "Class", "mb-3");
                    __builder4.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(71, "\n                Para eliminar um cliente, utilize o botão vermelho ");
                        __builder5.AddMarkupContent(72, "<strong>Excluir</strong>. Uma janela de confirmação irá aparecer para evitar exclusões por engano.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(73, "\n            \n            ");
                    // MudAlert with Severity.Warning renders the deletion-block notice in the
                    // warning colour, visually separating it from the plain body text around it.
                    __builder4.OpenComponent<MudBlazor.MudAlert>(74);
                    __builder4.AddComponentParameter(75, "Severity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Severity>(MudBlazor.Severity.Warning));
                    __builder4.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(77, "<strong>Exclusão Bloqueada pelo Sistema:</strong> Para garantir a integridade do seu balanço financeiro e histórico de vendas, o sistema impede a exclusão de clientes que já tenham transacionado com a empresa.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(78, "\n            \n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(79);
                    __builder4.AddComponentParameter(80, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder4.AddComponentParameter(81, "Class", "mt-3");
                    __builder4.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(83, "\n                O bloqueio de exclusão será acionado caso o cliente possua:\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(84, "\n            ");
                    // The conditions that block deletion are given as a list, in the same
                    // raw-markup form as the other lists on the page.
                    __builder4.AddMarkupContent(85, "<ul><li><strong>Títulos a Receber</strong> associados ao seu nome (faturas pendentes, pagas ou canceladas).</li>\n                <li><strong>Adiantamentos de Clientes</strong> registados no sistema.</li></ul>\n            ");
                    __builder4.OpenComponent<MudBlazor.MudText>(86);
                    __builder4.AddComponentParameter(87, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    // The class string combines a top margin with a muted-text class, so the tip
                    // reads as secondary to the warning above it.
                    __builder4.AddComponentParameter(88, "Class", "mt-3 text-muted");
                    __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(90, "<strong>Dica:</strong> Se um cliente deixou de comprar na sua empresa, não tente excluí-lo. Aceda à edição e desmarque a opção ");
                        __builder5.AddMarkupContent(91, "<strong>Ativo</strong>. Isso preserva todo o histórico de pagamentos, mas impede que a equipa lance novas faturas para ele no futuro.\n            ");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            // This closes the MudExpansionPanels opened at sequence 21; the close must come after
            // all three panel closes so the nesting stays balanced.
            __builder2.CloseComponent();
        }
        ));
        // This closes the MudPaper opened at sequence 10, ending the card before the navigation
        // row is emitted at the top level.
        __builder.CloseComponent();
        __builder.AddMarkupContent(92, "\n\n");
        // The div is a plain HTML element, so its class goes in with AddAttribute right after
        // OpenElement, before the button component is opened inside it.
        __builder.OpenElement(93, "div");
        __builder.AddAttribute(94, "class", "d-flex justify-content-end");
        __builder.OpenComponent<MudBlazor.MudButton>(95);
        __builder.AddComponentParameter(96, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Text));
        __builder.AddComponentParameter(97, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
        // Because Href is set, MudButton renders as a link that navigates to /cliente. No click
        // handler is attached, so navigation is left to the browser and router.
        __builder.AddComponentParameter(98, "Href", "/cliente");
        // StartIcon places the given SVG path before the button text.
        __builder.AddComponentParameter(99, "StartIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z""/>"));
        __builder.AddAttribute(100, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(101, "\n        Ir para a tela de Clientes\n    ");
        }
        ));
        __builder.CloseComponent();
        // CloseElement ends the div opened at sequence 93. It has to follow the button's
        // CloseComponent so the button stays inside the flex container.
        __builder.CloseElement();
    }
}
