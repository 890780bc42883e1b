/*
 * Renders a creditor advance statement as a landscape A4 PDF table, one row per movement, in the
 * order the list arrives. Each row's value is signed and colored by its movement type. The running
 * balance is printed from the row itself rather than recomputed, so the printed balances follow
 * the list order exactly as given.
 */
using Horizon.Application.DTOs.ContasPagar;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class ExtratoAdiantamentoCredorRelatorioExportService
{
    public byte[] GerarPdf(List<ExtratoAdiantamentoCredorDto> dados)
    {
        // Process-wide QuestPDF license setting, assigned before the document is built.
        QuestPDF.Settings.License = LicenseType.Professional;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Extrato de Adiantamento de Credores").FontSize(16).SemiBold();
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Seven weights summing to 17, so the creditor column takes 4/17 of the width.
                    // This count must match the seven header cells and the seven cells added per
                    // row.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(4); // Credor
                        columns.RelativeColumn(2); // Doc
                        columns.RelativeColumn(2); // NumDoc
                        columns.RelativeColumn(3); // Tipo Mov
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Saldo
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Data").Bold().FontSize(9);
                        header.Cell().Text("Credor").Bold().FontSize(9);
                        header.Cell().Text("Documento").Bold().FontSize(9);
                        header.Cell().Text("Nº Documento").Bold().FontSize(9);
                        header.Cell().Text("Tipo de Movimento").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Valor").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Saldo").Bold().FontSize(9);
                    });

                    // An empty list produces the page header, the footer and the column headings
                    // with no rows.
                    foreach (var d in dados)
                    {
                        // Only the exact, case-sensitive text "Adiantamento" counts as an advance
                        // and gets "+ " in dark green. Every other movement type gets "- " in dark
                        // red. The sign comes from the type, not from the sign of Valor.
                        var sinalValor = d.TipoMovimento == "Adiantamento" ? "+ " : "- ";
                        var corValor = d.TipoMovimento == "Adiantamento" ? Colors.Green.Darken2 : Colors.Red.Darken2;
                        var valorFormat = sinalValor + d.Valor.ToString("C2");
                        
                        // Only a strictly positive balance gets a "+ " prefix. Zero gets none, and
                        // a negative balance shows whatever negative pattern the culture's
                        // currency format uses. For example, 150 prints as "+ " followed by the
                        // currency text for 150.
                        var sinalSaldo = d.SaldoAcumulado > 0 ? "+ " : "";
                        var saldoFormat = sinalSaldo + d.SaldoAcumulado.ToString("C2");

                        table.Cell().Text(d.DataMovimento.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(d.CredorNome).FontSize(8);
                        table.Cell().Text(d.DocumentoNome).FontSize(8);
                        table.Cell().Text(d.NumeroDocumento).FontSize(8);
                        table.Cell().Text(d.TipoMovimento).FontSize(8);
                        table.Cell().AlignRight().Text(valorFormat).FontColor(corValor).FontSize(8);
                        // The balance is bold but uncolored, unlike the value column.
                        table.Cell().AlignRight().Text(saldoFormat).Bold().FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // Date and time come from two separate DateTime.Now reads of the server's
                        // local clock.
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy} as {DateTime.Now:HH:mm} | Página ").FontSize(9);
                        x.CurrentPageNumber().FontSize(9);
                        x.Span(" - ").FontSize(9);
                        x.TotalPages().FontSize(9);
                    });
                });
            });
        });

        return document.GeneratePdf();
    }
}
