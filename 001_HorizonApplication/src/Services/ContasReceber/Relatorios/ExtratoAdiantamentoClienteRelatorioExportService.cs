/*
 * Renders a client advance statement as an A4 landscape PDF table with QuestPDF, one row per
 * movement in the order the list supplies. Each row's value is signed and coloured by movement
 * type. The accumulated balance column is printed as supplied and is not computed here. No state
 * is kept between calls apart from QuestPDF's global license setting, which is set first.
 */
using Horizon.Application.DTOs.ContasReceber;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

public class ExtratoAdiantamentoClienteRelatorioExportService
{
    public byte[] GerarPdf(List<ExtratoAdiantamentoClienteDto> dados)
    {
        // This must be set before GeneratePdf runs; it is a process-wide static value.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = QuestPDF.Fluent.Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col => 
                {
                    col.Item().Text("Horizon Desk - Relatório de Extrato de Adiantamento de Clientes")
                        .FontSize(16).SemiBold();
                    
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // The weights sum to 17, so Cliente, at weight 4, takes about 6.5 cm of the
                    // roughly 27.7 cm usable on landscape A4.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(4); // Cliente
                        columns.RelativeColumn(2); // Documento
                        columns.RelativeColumn(2); // Nº Documento
                        columns.RelativeColumn(3); // Tipo de Movimento
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Saldo
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Data").FontSize(9).Bold();
                        header.Cell().Text("Cliente").FontSize(9).Bold();
                        header.Cell().Text("Documento").FontSize(9).Bold();
                        header.Cell().Text("Nº Documento").FontSize(9).Bold();
                        header.Cell().Text("Tipo de Movimento").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Valor").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Saldo").FontSize(9).Bold();
                    });

                    // Each item adds exactly seven cells in column order; a missing or extra cell
                    // would push later values into the wrong columns.
                    foreach (var item in dados)
                    {
                        // The match against "Adiantamento" is exact and case-sensitive. Every
                        // other movement type gets a minus prefix and dark red text.
                        var sinal = item.TipoMovimento == "Adiantamento" ? "+ " : "- ";
                        var corValor = item.TipoMovimento == "Adiantamento" ? Colors.Green.Darken2 : Colors.Red.Darken2;
                        
                        var valorTexto = $"{sinal}{item.Valor:C2}";
                        // Only a balance above zero gets the "+ " prefix. A balance of 150 shows
                        // "+ " before its currency text, zero shows just the currency text, and a
                        // negative balance relies on the culture's currency format for its sign.
                        var saldoTexto = $"{(item.SaldoAcumulado > 0 ? "+ " : "")}{item.SaldoAcumulado:C2}";

                        table.Cell().Text(item.DataMovimento.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(item.ClienteNome).FontSize(8);
                        table.Cell().Text(item.DocumentoNome).FontSize(8);
                        table.Cell().Text(item.NumeroDocumento).FontSize(8);
                        table.Cell().Text(item.TipoMovimento).FontSize(8);
                        table.Cell().AlignRight().Text(valorTexto).FontSize(8).FontColor(corValor);
                        table.Cell().AlignRight().Text(saldoTexto).FontSize(8).Bold();
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The date and time come from the server's local clock. QuestPDF fills in
                        // the page number and total for each page.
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
