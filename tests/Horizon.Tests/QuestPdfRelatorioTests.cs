/*
 * Checks the PDF made by TitularidadeRelatorioExportService by reading it back page by page with
 * PdfPig. Titular derives each record from a number. For 7 it gives code "0007", a CPF/CNPJ ending
 * "-07", type F because the number is odd, and an email built from the number.
 */
using Horizon.Application.Services.Essenciais.Relatorios;
using Horizon.Domain.Entities.Essenciais;
using UglyToad.PdfPig;

namespace Horizon.Tests;

public class QuestPdfRelatorioTests
{
    private static Titularidade Titular(int n, string nome) =>
        new() { Id = n, Codigo = n.ToString("D4"), Nome = nome, CpfCnpj = "123.456.789-0" + n % 10, Tipo = n % 2 == 0 ? "J" : "F", Email = $"t{n}@horizon.com" };

    private static List<string> Paginas(byte[] pdf)
    {
        using var documento = PdfDocument.Open(pdf);
        return documento.GetPages().Select(p => p.Text).ToList();
    }

    [Fact]
    public void PdfDeTitularidades_TrazOsTitularesOTituloEANumeracao()
    {
        var pdf = new TitularidadeRelatorioExportService().GerarPdf([Titular(1, "Ana Souza"), Titular(2, "Bruno Lima Ltda")]);

        var pagina = Assert.Single(Paginas(pdf));
        Assert.Contains("Horizon Desk - Relatório de Titularidades", pagina);
        Assert.Contains("Ana Souza", pagina);
        Assert.Contains("Bruno Lima Ltda", pagina);
        Assert.Contains("Página 1 - 1", pagina);
    }

    [Fact]
    public void PdfMaiorQueUmaPagina_GuardaTodasAsLinhasEmPaginasNumeradasComCabecalho()
    {
        // 150 rows are enough for the test to expect at least three pages.
        var titulares = Enumerable.Range(1, 150).Select(n => Titular(n, $"Titular Numero {n:D3}")).ToList();

        var paginas = Paginas(new TitularidadeRelatorioExportService().GerarPdf(titulares));

        Assert.True(paginas.Count >= 3);
        // Every page must repeat the title and the column header, and carry the footer "Página i -
        // total" with its own 1-based number.
        for (var i = 0; i < paginas.Count; i++)
        {
            Assert.Contains("Relatório de Titularidades", paginas[i]);
            Assert.Contains("CPF/CNPJ", paginas[i]);
            Assert.Contains($"Página {i + 1} - {paginas.Count}", paginas[i]);
        }
        var todas = string.Concat(paginas);
        Assert.All(titulares, t => Assert.Contains(t.Nome, todas));
        // Every page, including the last, must hold at least one data row.
        Assert.All(paginas, p => Assert.Contains("Titular Numero", p));
    }
}
