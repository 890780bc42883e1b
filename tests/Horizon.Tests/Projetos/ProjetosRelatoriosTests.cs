/*
 * Tests the Projetos report pages with bUnit. Each test builds data through the CenarioProjetos
 * scenario, renders a report component and drives its filter fields. It then reads the exported
 * files back from the recorded downloadFile JS interop calls. Exportar decodes those calls' base64
 * payloads: the CSV is split into lines and the PDF's text is pulled out with PdfPig.
 * NadaEncontrado checks that a filter matching nothing shows the warning and produces no download.
 */
using Bunit;
using Horizon.Application.Services.Projetos;
using Horizon.Blazor.Components.Pages.Projetos.Relatorios;
using Microsoft.AspNetCore.Components;
using System.Text;
using UglyToad.PdfPig;

namespace Horizon.Tests.Projetos;

/// <summary>
/// The Projetos reports. Each test sets the filter, clicks CSV and PDF and reads the files
/// handed to downloadFile; a filter that matches nothing gives the page's warning and no file.
/// </summary>
public class ProjetosRelatoriosTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own scenario; it is
    /// disposed in DisposeAsync.
    /// </summary>
    private readonly CenarioProjetos c = new();

    public Task InitializeAsync() => Task.CompletedTask;
    /// <summary>
    /// IAsyncLifetime is used so that the scenario's asynchronous disposal is awaited after each
    /// test.
    /// </summary>
    public Task DisposeAsync() => c.DisposeAsync().AsTask();

    [Fact]
    public void Relatorio_de_projetos_filtra_pelo_status()
    {
        c.Projeto();
        var tela = c.Ctx.Render<RelatorioProjetos>();
        // At this point only the project from c.Projeto() exists. The Inativos filter excludes it,
        // and the final assertion of this test confirms that Obra Central stays out.
        c.Escolher(tela, "Status", "Inativos");
        NadaEncontrado(tela);

        // The project is added after the page has rendered. The test therefore relies on the
        // export reading the data when the button is clicked.
        c.Projeto("002", "Galpão Norte", ativo: false);
        var (csv, pdf) = Exportar(tela);
        Assert.Equal("Id;Codigo;Nome;DataInicio;DataTermino;ValorEstimado;Status", csv[0]);
        Assert.Contains(csv, l => l.Contains(";002;Galpão Norte;02/03/2026;02/09/2026;") && l.EndsWith(";Inativo"));
        // Two lines means the header plus exactly the one inactive project.
        Assert.Equal(2, csv.Length);
        Assert.Contains("Relatório de Projetos", pdf);
        Assert.Contains("Galpão Norte", pdf);
        Assert.DoesNotContain("Obra Central", pdf);
    }

    [Fact]
    public void Relatorio_da_eap_filtra_por_projeto_mascara_e_tipo()
    {
        c.Projeto();
        c.Projeto("002", "Galpão Norte");
        var tela = c.Ctx.Render<RelatorioTarefasProjeto>();
        c.Digitar(tela, "Nome do Projeto", "obra");
        // No task mask of the matching project begins with 9, so both exports come back empty.
        c.Digitar(tela, "Máscara (Prefixo)", "9");
        NadaEncontrado(tela);

        c.Digitar(tela, "Máscara (Prefixo)", "1");
        c.Escolher(tela, "Tipo", "Analítica");
        var (csv, pdf) = Exportar(tela);
        // Three lines means the header plus the two analytic tasks that start with 1.
        Assert.Equal(3, csv.Length);
        Assert.Contains(csv, l => l.Contains(";Obra Central;1.1;Analítica;Escavação;m2;"));
        Assert.Contains(csv, l => l.Contains(";Obra Central;1.2;Analítica;Concreto;m3;"));
        Assert.Contains("Escavação", pdf);
        Assert.Contains("Concreto", pdf);
        // These names fall outside the project, mask or type filters, so they must be absent from
        // both files.
        foreach (var fora in new[] { "Fundação", "Pintura", "Galpão Norte" })
        {
            Assert.DoesNotContain(csv, l => l.Contains(fora));
            Assert.DoesNotContain(fora, pdf);
        }
    }

    [Fact]
    public void Relatorio_de_planejamentos_traz_os_planos_e_os_seus_projetos()
    {
        var tela = c.Ctx.Render<RelatorioPlanejamentos>();
        // Nothing has been created yet, so both exports must come back empty.
        NadaEncontrado(tela);

        // The test is synchronous, so Wait blocks on the async setup. The plan runs from Inicio to
        // Inicio plus 9 days.
        c.Planejamento(c.Projeto(), "Cronograma A", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(9)).Wait();
        c.Planejamento(c.Projeto("002", "Galpão Norte"), "Cronograma B", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(19)).Wait();
        var (csv, pdf) = Exportar(tela);
        Assert.Equal(3, csv.Length);
        // The project Id is read from the database through Id because the database assigns it.
        Assert.Contains(csv, l => l.EndsWith(";001;Cronograma A;" + Id("Obra Central") + ";Obra Central;02/03/2026;11/03/2026"));
        Assert.Contains(csv, l => l.EndsWith(";002;Cronograma B;" + Id("Galpão Norte") + ";Galpão Norte;02/03/2026;21/03/2026"));
        Assert.Contains("Relatório de Planejamentos", pdf);
        Assert.Contains("Cronograma B", pdf);
        Assert.Contains("Galpão Norte", pdf);
    }

    [Fact]
    public void Relatorio_de_tarefas_planejadas_filtra_por_plano_mascara_e_descricao()
    {
        c.Planejamento(c.Projeto(), "Cronograma A", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(9)).Wait();
        c.Planejamento(c.Projeto("002", "Galpão Norte"), "Cronograma B", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(19)).Wait();
        var tela = c.Ctx.Render<RelatorioTarefasPlanejamento>();
        // The lower-case name still finds Cronograma A, so the test relies on this filter ignoring
        // case.
        c.Digitar(tela, "Nome do Planejamento", "cronograma a");
        c.Digitar(tela, "Descrição da Tarefa", "telhado");
        NadaEncontrado(tela);

        // Typing an empty string clears the description filter before the mask is applied.
        c.Digitar(tela, "Descrição da Tarefa", "");
        c.Digitar(tela, "Máscara (EAP)", "2");
        var (csv, pdf) = Exportar(tela);
        // Mask 2 keeps both the synthetic task 2 and its analytic child 2.1, which gives the
        // header plus two rows.
        Assert.Equal(3, csv.Length);
        Assert.Contains(csv, l => l.Contains(";Cronograma A;2.1;Analítica;Pintura;02/03/2026;11/03/2026;10;"));
        Assert.Contains(csv, l => l.Contains(";Cronograma A;2;Sintética;Acabamento;"));
        Assert.Contains("Pintura", pdf);
        foreach (var fora in new[] { "Cronograma B", "Escavação", "Fundação" })
        {
            Assert.DoesNotContain(csv, l => l.Contains(fora));
            Assert.DoesNotContain(fora, pdf);
        }
    }

    [Fact]
    public void Relatorio_de_associacoes_filtra_pela_origem()
    {
        c.Projeto();
        // Titulos gives one payable title and one receivable title, both built from Inicio.
        var (pagar, receber) = c.Titulos(CenarioProjetos.Inicio);
        var servico = c.Servico<AssociacaoFinanceiraService>();
        // Task 1.1 is linked to the payable title with 120, and task 1.2 to the receivable title
        // with 450.
        servico.AssociarParcelaPagarAsync(new(0, c.Tarefa("1.1"), pagar, 120m)).Wait();
        servico.AssociarParcelaReceberAsync(new(0, c.Tarefa("1.2"), receber, 450m)).Wait();
        var tela = c.Ctx.Render<RelatorioAssociacaoFinanceira>();
        // The text matches neither the creditor nor the client, so nothing is found.
        c.Digitar(tela, "Credor ou Cliente", "ninguém");
        NadaEncontrado(tela);

        c.Digitar(tela, "Credor ou Cliente", "");
        c.Escolher(tela, "Origem da Associação", "Receber");
        var (csv, pdf) = Exportar(tela);
        // With the Receber origin only the receivable association remains, as the header plus one
        // row.
        Assert.Equal(2, csv.Length);
        Assert.Contains(";Obra Central;", csv[1]);
        Assert.Contains(";1.2;", csv[1]);
        Assert.Contains(";Cliente Padrão;", csv[1]);
        Assert.Contains("Cliente Padrão", pdf);
        Assert.DoesNotContain("Credor Padrão", pdf);
        Assert.DoesNotContain(csv, l => l.Contains("Credor Padrão"));
    }

    [Fact]
    public void Relatorio_de_unidades_filtra_por_descricao_e_status()
    {
        // Nothing is set up here, so the units come from what the scenario's database already
        // holds.
        var tela = c.Ctx.Render<RelatorioUnidadesMedida>();
        c.Escolher(tela, "Status", "Inativos");
        NadaEncontrado(tela);

        c.Escolher(tela, "Status", "Ativos");
        c.Digitar(tela, "Descrição", "metro");
        var (csv, pdf) = Exportar(tela);
        Assert.Equal("Id;Codigo;Descricao;Status", csv[0]);
        // The codes are sorted before comparing, so the row order in the CSV does not matter.
        Assert.Equal(new[] { "km", "m", "m2", "m3" }, csv.Skip(1).Select(l => l.Split(';')[1]).Order());
        Assert.Contains(csv, l => l.EndsWith(";m2;Metro Quadrado;Ativo"));
        Assert.Contains("Relatório de Unidades de Medida", pdf);
        Assert.Contains("Metro Cúbico", pdf);
        Assert.DoesNotContain("Litro", pdf);
    }

    /// <summary>
    /// Opens its own short-lived context from the scenario's factory and requires exactly one
    /// project with that name.
    /// </summary>
    private int Id(string projeto)
    {
        using var db = c.Fabrica.CreateDbContext();
        return db.Projetos.Single(p => p.Nome == projeto).Id;
    }

    private void NadaEncontrado(IRenderedComponent<IComponent> tela)
    {
        // Only the CSV click is checked for the warning. Both clicks are checked through the
        // absence of any downloadFile call.
        c.Clicar(tela, "Gerar CSV");
        c.Aviso("Nenhum registro encontrado.");
        c.Clicar(tela, "Gerar PDF");
        Assert.Empty(c.Ctx.JSInterop.Invocations["downloadFile"]);
    }

    /// <summary>Clicks CSV and PDF; gives the CSV's lines and the PDF's text.</summary>
    private (string[] Csv, string Pdf) Exportar(IRenderedComponent<IComponent> tela)
    {
        c.Clicar(tela, "Gerar CSV");
        // Each success notice is awaited before the next click, so both files are recorded before
        // they are read.
        c.Aviso("CSV gerado com sucesso");
        c.Clicar(tela, "Gerar PDF");
        c.Aviso("PDF gerado com sucesso");
        // Picks the latest downloadFile call whose second argument is the given MIME type, then
        // decodes its third argument from base64.
        byte[] Arquivo(string tipo) => Convert.FromBase64String(
            (string)c.Ctx.JSInterop.Invocations["downloadFile"].Last(i => (string)i.Arguments[1]! == tipo).Arguments[2]!);
        // The BOM is trimmed so that the header compares equal. Empty entries are dropped so that
        // Length counts only the header and the data rows.
        var csv = Encoding.UTF8.GetString(Arquivo("text/csv")).TrimStart('\uFEFF').Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        using var pdf = PdfDocument.Open(Arquivo("application/pdf"));
        // Page texts are joined so that the assertions can search the whole document at once.
        return (csv, string.Join("\n", pdf.GetPages().Select(p => p.Text)));
    }
}
