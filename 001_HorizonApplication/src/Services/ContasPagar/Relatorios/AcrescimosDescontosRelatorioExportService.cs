/*
 * Renders increase and discount report rows into an A4 landscape PDF and returns its bytes. The
 * page is declared through QuestPDF's fluent API: a header title and rule, a ten-column table with
 * one row per item in list order, and a footer with the generation time and page count. Nothing is
 * drawn until GeneratePdf runs at the end. An empty list yields a table with only its header row.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using Horizon.Application.DTOs.ContasPagar;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class AcrescimosDescontosRelatorioExportService
{
    public byte[] GerarPdf(List<RelatorioAcrescimoDescontoDto> dados)
    {
        // Sets the library's global license setting, which QuestPDF requires before a document is
        // generated.
        QuestPDF.Settings.License = LicenseType.Community;

        var pdf = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1.0f, Unit.Centimetre);

                // Cabeçalho
                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Acréscimos e Descontos do Contas a Pagar").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    // This empty item only adds 10 points of space between the rule and the table.
                    col.Item().PaddingBottom(10);
                });

                // Tabela de Dados
                page.Content().Table(table =>
                {
                    // 10 Colunas exatas mapeadas
                    table.ColumnsDefinition(columns =>
                    {
                        // Widths are relative shares of a total of 22, so Credor and Plano each
                        // get 3/22 of the width and every other column gets 2/22.
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(2); // Título
                        columns.RelativeColumn(3); // Credor
                        columns.RelativeColumn(2); // Documento
                        columns.RelativeColumn(2); // Doc.No
                        columns.RelativeColumn(2); // Tipo Mov.
                        columns.RelativeColumn(3); // Plano
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Valor Original
                        columns.RelativeColumn(2); // Valor Atual
                    });

                    // Cabeçalho da Tabela
                    table.Header(header =>
                    {
                        header.Cell().Text("Data").Bold().FontSize(8);
                        header.Cell().Text("Título").Bold().FontSize(8);
                        header.Cell().Text("Credor").Bold().FontSize(8);
                        header.Cell().Text("Documento").Bold().FontSize(8);
                        header.Cell().Text("Nº Doc.").Bold().FontSize(8);
                        header.Cell().Text("Tipo Mov.").Bold().FontSize(8);
                        header.Cell().Text("Plano Financeiro").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("Valor").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("V. Original").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("V. Atual").Bold().FontSize(8);
                    });

                    // Linhas de Dados
                    foreach (var item in dados)
                    {
                        // Only a strictly positive ValorSinalizado gets "+ " and green; zero and
                        // negative values both get "- " and red. The movement amount goes through
                        // Math.Abs, so its sign shows only through this prefix. For example, a
                        // negative ValorSinalizado with ValorMovimento -12.5 prints "- " followed
                        // by 12.50 in the current culture's currency format.
                        string sinalPrefixo = item.ValorSinalizado > 0 ? "+ " : "- ";
                        string corDelta = item.ValorSinalizado > 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;

                        // Formatação visual das colunas financeiras da linha
                        string valorMovimentoFormatado = sinalPrefixo + Math.Abs(item.ValorMovimento).ToString("C2");
                        // Original and current values always get a fixed "- " prefix and red
                        // colour, whatever their sign. A negative value would therefore also carry
                        // the culture's own negative sign.
                        string valorOriginalFormatado = "- " + item.ValorOriginalParcela.ToString("C2");
                        string valorAtualFormatado = "- " + item.ValorAtualParcela.ToString("C2");

                        // Cells fill the table left to right and wrap to a new row after ten. Each
                        // item must add exactly ten cells in column order, or every following cell
                        // shifts.
                        table.Cell().Text(item.DataRegistro.ToString("dd/MM/yyyy")).FontSize(7);
                        table.Cell().Text(item.TituloCodigo).FontSize(7);
                        table.Cell().Text(item.CredorNome).FontSize(7);
                        table.Cell().Text(item.DocumentoNome).FontSize(7);
                        table.Cell().Text(item.NumeroDocumento).FontSize(7);
                        table.Cell().Text(item.TipoMovimento).FontSize(7);
                        table.Cell().Text(item.PlanoFinanceiroDescricao).FontSize(7);

                        // Coluna Movimento Mutável
                        table.Cell().AlignRight().Text(valorMovimentoFormatado).FontColor(corDelta).FontSize(7);

                        // Coluna Base Fixa Oficial
                        table.Cell().AlignRight().Text(valorOriginalFormatado).FontColor(Colors.Red.Darken2).FontSize(7);
                        table.Cell().AlignRight().Text(valorAtualFormatado).FontColor(Colors.Red.Darken2).Bold().FontSize(7);
                    }
                });

                // Rodapé
                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        x.Span("Gerado em ").FontSize(9);
                        // DateTime.Now gives local time at generation, formatted day first. The
                        // library fills in CurrentPageNumber and TotalPages per page, giving text
                        // like "Página 2 - 5".
                        x.Span(DateTime.Now.ToString("dd/MM/yyyy HH:mm")).FontSize(9);
                        x.Span(" | Página ").FontSize(9);
                        x.CurrentPageNumber().FontSize(9);
                        x.Span(" - ").FontSize(9);
                        x.TotalPages().FontSize(9);
                    });
                });
            });
        });

        // Layout and rendering happen here in memory, and the whole file comes back as a byte
        // array.
        return pdf.GeneratePdf();
    }
}
