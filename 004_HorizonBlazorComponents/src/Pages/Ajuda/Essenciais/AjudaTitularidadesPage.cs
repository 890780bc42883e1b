/*
 * Renders a fixed help page for the titularidades screen by building the render tree in C# rather
 * than from a Razor template. BuildRenderTree emits a heading, a divider, a paper card and a back
 * button linking to the titularidades screen. The card's content comes from BuildPaperContent,
 * which adds an intro paragraph and an expansion panel group whose children come from BuildPanels.
 * BuildPanels creates three panels through AddPanel and fills each one with AddText, AddAlert and
 * raw HTML lists. All text goes through Markup, so the embedded tags render as HTML elements, and
 * the component keeps no state between renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// The route attribute lets the router match this path to the component, so the page can be reached
/// directly by URL.
/// </summary>
[Route("/ajudatitularidade")]
public class AjudaTitularidadesPage : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the diff can match frames across renders. Each
        // nested RenderFragment gets its own builder, which is why child fragments below restart
        // at 0.
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        // The cast is needed because the parameter value is typed as object, and a lambda has no
        // type until it is converted to a delegate.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Manual de Uso: Cadastro de Titularidades")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(5);
        builder.AddComponentParameter(6, "Class", "mb-6");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(7);
        builder.AddComponentParameter(8, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(9, "Elevation", 3);
        // The static method group becomes the card's child fragment, and MudPaper invokes it with
        // a fresh builder when it renders its content.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildPaperContent);
        builder.CloseComponent();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex justify-content-end");
        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Text);
        builder.AddComponentParameter(15, "Color", Color.Primary);
        builder.AddComponentParameter(16, "Href", "/titularidade");
        builder.AddComponentParameter(17, "StartIcon", Icons.Material.Filled.ArrowBack);
        // The label is also wrapped by Markup and inserted as HTML, even though this text contains
        // no tags.
        builder.AddComponentParameter(18, "ChildContent", Markup("Ir para a tela de Titularidades"));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private static void BuildPaperContent(RenderTreeBuilder paper)
    {
        // AddText reserves sequences 0 to 3 on this builder, so the panel group starts at 10 to
        // keep the numbers from overlapping.
        AddText(paper, 0, Typo.body1, "mb-4",
            "A tela de <strong>Titularidades</strong> é responsável pelo gerenciamento das empresas ou pessoas físicas principais que controlam as finanças no sistema. É o nível mais alto de organização, onde contas bancárias, caixas e documentos serão vinculados.");

        paper.OpenComponent<MudExpansionPanels>(10);
        // With MultiExpansion enabled, opening one panel does not collapse the others, so the
        // reader can keep several sections open at once.
        paper.AddComponentParameter(11, "MultiExpansion", true);
        paper.AddComponentParameter(12, "ChildContent", (RenderFragment)BuildPanels);
        paper.CloseComponent();
    }

    private static void BuildPanels(RenderTreeBuilder panels)
    {
        // The panels start at sequences 0, 10 and 20 because AddPanel uses four consecutive
        // numbers each. Inside each lambda the numbering restarts at 0, because that lambda runs
        // against the panel's own builder.
        AddPanel(panels, 0, "1. Como Consultar Titularidades", Icons.Material.Filled.Search, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2",
                "Na tela inicial, você encontrará um painel de filtros para localizar titularidades já cadastradas:");
            // The list is added as raw markup at 10, just after the range 0 to 3 used by the
            // preceding AddText call.
            panel.AddMarkupContent(10,
                "<ul><li><strong>Código:</strong> Pesquisa exata pelo número de identificação gerado pelo sistema.</li>\n" +
                "<li><strong>Nome / Razão Social:</strong> Pesquisa por parte do nome (não diferencia maiúsculas de minúsculas).</li>\n" +
                "<li><strong>CPF / CNPJ:</strong> Busca pela documentação. A máscara se ajusta automaticamente dependendo do tipo selecionado.</li>\n" +
                "<li><strong>Tipo:</strong> Filtra especificamente por Pessoa Física (F) ou Jurídica (J).</li></ul>");
            AddText(panel, 20, Typo.body2, "mt-2",
                "Clique em <strong>Consultar</strong> para aplicar os filtros na tabela abaixo ou em <strong>Limpar</strong> para zerar os campos e ver todos os registros.");
        });

        AddPanel(panels, 10, "2. Como Cadastrar ou Editar", Icons.Material.Filled.Edit, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-2",
                "Para adicionar um novo registro, clique no botão verde <strong>Nova Titularidade</strong>. Para alterar um existente, clique no botão <strong>Editar</strong> na linha correspondente da tabela.");
            AddText(panel, 10, Typo.subtitle2, "mt-3 mb-1", "Campos do Formulário:");
            panel.AddMarkupContent(20,
                "<ul><li><strong>Código:</strong> Gerado automaticamente pelo sistema (sequencial ou um código único). Não pode ser editado.</li>\n" +
                "<li><strong>Tipo:</strong> Define se a titularidade é Pessoa Física ou Jurídica. Isso altera a formatação (máscara) do campo de documento.</li>\n" +
                "<li><strong>Nome / Razão Social:</strong> Nome oficial da entidade (Obrigatório, máximo de 150 caracteres).</li>\n" +
                "<li><strong>CPF / CNPJ:</strong> Documento oficial (Obrigatório).</li>\n" +
                "<li><strong>E-mail:</strong> Endereço de contato válido.</li>\n" +
                "<li><strong>Observações:</strong> Campo livre para anotações extras (máximo de 240 caracteres).</li>\n" +
                "<li><strong>Ativo:</strong> Interruptor que define se a titularidade pode ser usada em novos lançamentos. Se desativado, o registro é ocultado de listas de seleção futuras.</li></ul>");
            // The Info alert is placed last in this panel, at 30, after the markup list at 20.
            AddAlert(panel, 30, Severity.Info, "mt-4",
                "<strong>Ação Automática do Sistema:</strong> Ao salvar uma <em>nova</em> titularidade pela primeira vez, o sistema criará automaticamente duas Contas Caixa vinculadas a ela: a <strong>\"Conta Abatimento\"</strong> e a <strong>\"Conta Cancelamento\"</strong>, ambas com saldo inicial zerado.");
        });

        AddPanel(panels, 20, "3. Regras de Exclusão", Icons.Material.Filled.DeleteForever, panel =>
        {
            AddText(panel, 0, Typo.body2, "mb-3",
                "Para excluir uma titularidade, clique no botão vermelho <strong>Excluir</strong> na tabela. O sistema pedirá uma confirmação antes de apagar o registro definitivamente.");
            // Passing null as the class skips the Class parameter in AddAlert, so this alert keeps
            // the default MudAlert styling.
            AddAlert(panel, 10, Severity.Warning, null,
                "<strong>Exclusão Bloqueada:</strong> O sistema realiza uma verificação de segurança rigorosa. Não é possível excluir uma titularidade que já possua vínculos no sistema.");
            AddText(panel, 20, Typo.body2, "mt-3",
                "O bloqueio ocorrerá se a titularidade estiver vinculada a:");
            panel.AddMarkupContent(30,
                "<ul><li>Cartões de Crédito, Contas Bancárias ou Contas Caixa.</li>\n" +
                "<li>Títulos a Pagar ou Títulos a Receber.</li>\n" +
                "<li>Movimentações Financeiras Avulsas ou Transferências.</li>\n" +
                "<li>Lançamentos de Cartão de Crédito.</li>\n" +
                "<li>Adiantamentos de Clientes ou Credores.</li></ul>");
            AddText(panel, 40, Typo.body2, "mt-3 text-muted",
                "<strong>Dica:</strong> Se você não usa mais a titularidade, mas não pode excluí-la devido ao histórico financeiro, clique em Editar e desmarque a opção <strong>Ativo</strong>. Isso preserva os dados antigos, mas impede o uso em novos cadastros.");
        });
    }

    /// <summary>
    /// The method uses sequence through sequence+3. Any caller placing several panels on one
    /// builder must step the start value by at least four.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string text, string icon, RenderFragment content)
    {
        builder.OpenComponent<MudExpansionPanel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", text);
        builder.AddComponentParameter(sequence + 2, "Icon", icon);
        builder.AddComponentParameter(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// The method uses the range sequence through sequence+3, and ChildContent always sits at +3
    /// whether or not a class is given. When cssClass is null, +2 is simply left unused. For
    /// example, AddText(panel, 20, …) uses 20, 21 and 23 with a null class, and 20 to 23 otherwise.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string? cssClass, string markup)
    {
        builder.OpenComponent<MudText>(sequence);
        builder.AddComponentParameter(sequence + 1, "Typo", typo);
        if (cssClass != null)
        {
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        }
        builder.AddComponentParameter(sequence + 3, "ChildContent", Markup(markup));
        builder.CloseComponent();
    }

    /// <summary>
    /// The method uses the same four-number layout as AddText: Severity at +1, the optional Class
    /// at +2 and ChildContent at +3.
    /// </summary>
    private static void AddAlert(RenderTreeBuilder builder, int sequence, Severity severity, string? cssClass, string markup)
    {
        builder.OpenComponent<MudAlert>(sequence);
        builder.AddComponentParameter(sequence + 1, "Severity", severity);
        if (cssClass != null)
        {
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        }
        builder.AddComponentParameter(sequence + 3, "ChildContent", Markup(markup));
        builder.CloseComponent();
    }

    /// <summary>
    /// The method returns a fragment that captures the string and inserts it with AddMarkupContent,
    /// so the text is rendered as HTML rather than HTML-encoded. The sequence is 0 because the
    /// fragment runs on its own child builder.
    /// </summary>
    private static RenderFragment Markup(string markup) => content => content.AddMarkupContent(0, markup);
}
