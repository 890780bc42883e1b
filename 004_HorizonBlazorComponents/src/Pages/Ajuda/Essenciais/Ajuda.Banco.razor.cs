/*
 * Renders a static help page at /ajudabanco that explains the bank registration screen, building
 * its render tree in C# rather than Razor markup. BuildRenderTree lays out a heading, a divider, a
 * raised paper whose body comes from RenderConteudo, and a text button that links to /banco.
 * RenderConteudo adds an intro paragraph and three expansion panels, each filled by its own
 * RenderPainel method. RenderPainel and RenderTexto wrap the repeated MudExpansionPanel and
 * MudText setup. The page holds no state and takes no parameters, and every string is a constant,
 * so each render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Ajuda.Essenciais;

/// <summary>
/// Página de ajuda e manual de uso da tela de Cadastro de Bancos.
/// Detalha a listagem, o fluxo de cadastro/edição e as regras de exclusão.
/// </summary>
[Route("/ajudabanco")]
public class AjudaBancosPage : ComponentBase
{
    /// <summary>
    /// Inner SVG path markup without an enclosing svg element, in the form MudBlazor's Icon and
    /// StartIcon parameters take as raw SVG content.
    /// </summary>
    private const string IconeConsulta = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
    private const string IconeEdicao = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
    private const string IconeExclusao = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string IconeVoltar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

    /// <summary>
    /// Each component is opened, given its parameters and closed in order. A parameter added after
    /// CloseComponent would attach to the wrong frame.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Color", Color.Primary);
        // The cast gives the lambda a delegate type, since AddComponentParameter takes object.
        // AddContent HTML-encodes the title, unlike the AddMarkupContent calls elsewhere.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Manual de Uso: Cadastro de Bancos")));
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(5);
        builder.AddComponentParameter(6, "Class", "mb-6");
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(7);
        builder.AddComponentParameter(8, "Class", "pa-6 mb-6");
        builder.AddComponentParameter(9, "Elevation", 3);
        // RenderConteudo's signature matches the RenderFragment delegate, so the method group
        // converts directly. It runs later, when MudPaper renders its child content with its own
        // builder.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderConteudo);
        builder.CloseComponent();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex justify-content-end");
        builder.OpenComponent<MudButton>(13);
        builder.AddComponentParameter(14, "Variant", Variant.Text);
        builder.AddComponentParameter(15, "Color", Color.Primary);
        // Navigates by link to the bank screen's route rather than through a click handler.
        builder.AddComponentParameter(16, "Href", "/banco");
        builder.AddComponentParameter(17, "StartIcon", IconeVoltar);
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(botao => botao.AddMarkupContent(0, "Ir para a tela de Bancos")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Invoked as the paper's child content. The sequence numbers used here and in the helpers
    /// belong to that fragment's builder, not to the outer page tree.
    /// </summary>
    private static void RenderConteudo(RenderTreeBuilder builder)
    {
        RenderTexto(builder, Typo.body1, "mb-4",
            "A tela de <strong>Bancos</strong> é utilizada para manter o registo das instituições financeiras homologadas no sistema. Este cadastro é um pré-requisito fundamental antes que possa criar Contas Bancárias ou associar Cartões de Crédito.");

        // Opens one expansion container that wraps the three panels.
        builder.OpenComponent<MudExpansionPanels>(10);
        // Lets several panels stay open at once instead of collapsing the others when one expands.
        builder.AddComponentParameter(11, "MultiExpansion", true);
        // The panels are added inside this fragment, so they become children of MudExpansionPanels
        // rather than siblings of the intro text.
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(paineis =>
        {
            RenderPainel(paineis, "1. Como Consultar Bancos", IconeConsulta, RenderPainelConsulta);
            RenderPainel(paineis, "2. Como Cadastrar ou Editar", IconeEdicao, RenderPainelCadastro);
            RenderPainel(paineis, "3. Regras de Exclusão", IconeExclusao, RenderPainelExclusao);
        }));
        builder.CloseComponent();
    }

    private static void RenderPainelConsulta(RenderTreeBuilder builder)
    {
        RenderTexto(builder, Typo.body2, "mb-2",
            "Na área superior da tela, encontra os filtros para pesquisar as instituições já cadastradas:");
        // Bulleted lists are emitted as raw HTML because no MudBlazor list component is used for
        // them.
        builder.AddMarkupContent(10,
            "<ul><li><strong>Código (Febraban):</strong> Busca exata pelo número de compensação oficial do banco (ex: 001, 237, 341).</li>\n" +
            "<li><strong>Nome do Banco:</strong> Busca parcial ou completa pelo nome da instituição (ex: \"Brasil\", \"Bradesco\").</li></ul>");
        RenderTexto(builder, Typo.body2, "mt-2",
            "Clique em <strong>Consultar</strong> para exibir os resultados na tabela. O botão <strong>Limpar</strong> redefine os filtros para voltar a listar todos os bancos.");
    }

    private static void RenderPainelCadastro(RenderTreeBuilder builder)
    {
        RenderTexto(builder, Typo.body2, "mb-2",
            "Para inserir uma nova instituição, clique no botão verde <strong>Novo Banco</strong>. Para alterar o nome ou o status de um banco já listado, clique no botão amarelo <strong>Editar</strong> na respetiva linha.");
        RenderTexto(builder, Typo.subtitle2, "mt-3 mb-1", "Campos do Formulário:");
        // The limits of 5 and 150 characters and the locked code are only described here. This
        // page enforces none of them.
        builder.AddMarkupContent(10,
            "<ul><li><strong>Código (Febraban):</strong> Código oficial do banco (obrigatório, máximo de 5 caracteres). <span style=\"color: var(--mud-palette-error);\">Atenção:</span> Como se trata de uma chave vital de integração, o sistema <strong>bloqueia a alteração deste código</strong> após o primeiro salvamento.</li>\n" +
            "<li><strong>Nome do Banco:</strong> Nome da instituição financeira (obrigatório, máximo de 150 caracteres).</li>\n" +
            "<li><strong>Ativo:</strong> Interruptor que determina se o banco aparecerá nas listas de seleção ao cadastrar novas contas ou cartões no dia a dia.</li></ul>");
    }

    private static void RenderPainelExclusao(RenderTreeBuilder builder)
    {
        RenderTexto(builder, Typo.body2, "mb-3",
            "Para apagar um banco, use o botão vermelho <strong>Excluir</strong>. Uma janela de segurança pedirá a confirmação antes da eliminação definitiva.");

        // A warning-severity alert sets the deletion block apart from the surrounding body text.
        builder.OpenComponent<MudAlert>(10);
        builder.AddComponentParameter(11, "Severity", Severity.Warning);
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(alerta => alerta.AddMarkupContent(0,
            "<strong>Exclusão Bloqueada pelo Sistema:</strong> Para garantir a integridade dos dados financeiros, o sistema nunca permitirá a exclusão de bancos que estejam a ser utilizados.")));
        builder.CloseComponent();

        RenderTexto(builder, Typo.body2, "mt-3", "O bloqueio de exclusão será ativado caso o banco possua:");
        // Rendered after the alert and the lead-in sentence so the list reads as the conditions
        // that trigger the block.
        builder.AddMarkupContent(13,
            "<ul><li><strong>Contas Bancárias</strong> vinculadas a ele.</li>\n" +
            "<li><strong>Cartões de Crédito</strong> registados com a bandeira desta instituição.</li></ul>");
        RenderTexto(builder, Typo.body2, "mt-3 text-muted",
            "<strong>Dica:</strong> Se a sua empresa encerrou as atividades com um determinado banco, não force a exclusão. Aceda à edição e desative a chave <strong>Ativo</strong>. Isso manterá o histórico financeiro passado intacto, mas ocultará o banco em novos cadastros.");
    }

    /// <summary>
    /// The caller passes conteudo as a method group, such as RenderPainelConsulta. That method runs
    /// only when the panel renders its child content.
    /// </summary>
    private static void RenderPainel(RenderTreeBuilder builder, string titulo, string icone, RenderFragment conteudo)
    {
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(1, "Text", titulo);
        builder.AddComponentParameter(2, "Icon", icone);
        builder.AddComponentParameter(3, "ChildContent", conteudo);
        builder.CloseComponent();
    }

    /// <summary>
    /// The text is added with AddMarkupContent, so tags such as strong render as elements and the
    /// text is not HTML-encoded. The caller's builder receives one MudText whose class sets
    /// spacing, for example mb-2 for a bottom margin.
    /// </summary>
    private static void RenderTexto(RenderTreeBuilder builder, Typo typo, string cssClass, string markup)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(0, markup)));
        builder.CloseComponent();
    }
}
