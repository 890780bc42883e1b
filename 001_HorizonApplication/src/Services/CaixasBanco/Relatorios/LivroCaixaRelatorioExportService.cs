/*
 * Turns a list of cash-book rows into either a semicolon-separated CSV or an A4 landscape PDF,
 * returned as bytes. Each row shows date, history, incoming and outgoing amounts, with an absent
 * amount left blank. Both formats then add a totals row and a result row built from the same sums,
 * with null amounts counted as zero. The two methods share no state and can be called in any
 * order. nomeConta appears only in the PDF footer.
 */
using System.Text;
using Horizon.Application.DTOs.CaixasBanco;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.CaixasBanco.Relatorios;

public class LivroCaixaRelatorioExportService
{
    public byte[] GerarCsv(List<RelatorioLivroCaixaDto> dados, string nomeConta)
    {
        var sb = new StringBuilder();
        // The header names the four columns that every later line fills, using semicolons as
        // separators.
        sb.AppendLine("Data;Historico;Entrada;Saida");

        decimal totalEntrada = 0, totalSaida = 0;

        foreach (var row in dados)
        {
            // Null amounts add nothing: rows with Entrada 100 and Entrada null give totalEntrada
            // 100.
            totalEntrada += row.Entrada ?? 0;
            totalSaida += row.Saida ?? 0;
            // N2 follows the current culture's separators. A null amount becomes an empty string,
            // so the column stays in place but is blank.
            var entradaStr = row.Entrada.HasValue ? $"+ R$ {row.Entrada:N2}" : "";
            var saidaStr = row.Saida.HasValue ? $"- R$ {row.Saida:N2}" : "";
            // Semicolons inside the history would create extra columns and newlines would split
            // the record, so both are replaced to keep one four-column line per row.
            var hist = row.Historico.Replace(";", ",").Replace("\n", " ");
            sb.AppendLine($"{row.Data:dd/MM/yyyy};{hist};{entradaStr};{saidaStr}");
        }

        // The leading semicolon leaves the Data column empty so the label sits under Historico.
        sb.AppendLine($";Total;+ R$ {totalEntrada:N2};- R$ {totalSaida:N2}");
        // The result is entries minus exits with a fixed plus prefix, so 50 in and 80 out prints +
        // R$ followed by the N2 form of -30.
        sb.AppendLine($";Resultado;+ R$ {(totalEntrada - totalSaida):N2};");

        // Encoding.GetBytes adds no byte-order mark; accented text is written as plain UTF-8
        // bytes.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioLivroCaixaDto> dados, string nomeConta)
    {
        // QuestPDF needs a license type set before generating. This process-wide setting is
        // reassigned on every call.
        QuestPDF.Settings.License = LicenseType.Professional;

        var document = QuestPDF.Fluent.Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                // The totals use the same null-as-zero rule as the CSV, so both formats show equal
                // figures for the same data.
                var totalEntrada = dados.Sum(d => d.Entrada ?? 0);
                var totalSaida = dados.Sum(d => d.Saida ?? 0);
                var resultado = totalEntrada - totalSaida;

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório Livro Caixa").FontSize(16).SemiBold();
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Relative widths of 2:7:2:2 give the history column 7/13 of the usable width.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(7);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                    });

                    // QuestPDF repeats table header cells at the top of each page when the table
                    // spans pages.
                    table.Header(header =>
                    {
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                            .PaddingBottom(4).Text("Data").FontSize(10).Bold();
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                            .PaddingBottom(4).Text("Histórico").FontSize(10).Bold();
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                            .PaddingBottom(4).AlignRight().Text("Entrada").FontSize(10).Bold();
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                            .PaddingBottom(4).AlignRight().Text("Saída").FontSize(10).Bold();
                    });

                    // Cells fill the grid left to right, so each row must add exactly four cells
                    // or later values shift into the wrong columns.
                    foreach (var row in dados)
                    {
                        var entradaStr = row.Entrada.HasValue ? $"+ R$ {row.Entrada:N2}" : "";
                        var saidaStr = row.Saida.HasValue ? $"- R$ {row.Saida:N2}" : "";

                        table.Cell().PaddingVertical(2).Text(row.Data.ToString("dd/MM/yyyy")).FontSize(9);
                        table.Cell().PaddingVertical(2).Text(row.Historico).FontSize(9);
                        table.Cell().PaddingVertical(2).AlignRight().Text(entradaStr).FontSize(9);
                        table.Cell().PaddingVertical(2).AlignRight().Text(saidaStr).FontSize(9);
                    }

                    // Totais
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).PaddingTop(4);
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).PaddingTop(4).Text("Total").FontSize(10).Bold();
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).PaddingTop(4).AlignRight().Text($"+ R$ {totalEntrada:N2}").FontSize(10).Bold();
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).PaddingTop(4).AlignRight().Text($"- R$ {totalSaida:N2}").FontSize(10).Bold();

                    // The empty cells pad the Data and Saída columns, keeping the four-cell rhythm
                    // so Resultado sits under Histórico and its value under Entrada.
                    table.Cell();
                    table.Cell().Text("Resultado").FontSize(10).Bold();
                    table.Cell().AlignRight().Text($"+ R$ {resultado:N2}").FontSize(10).Bold();
                    table.Cell();
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // DateTime.Now is the server's local time at generation.
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9);
                        // QuestPDF fills in the page number and page total while it renders each
                        // page.
                        x.CurrentPageNumber().FontSize(9);
                        x.Span(" - ").FontSize(9);
                        x.TotalPages().FontSize(9);
                        x.Span(" | Conta: " + nomeConta).FontSize(9).Bold();
                    });
                });
            });
        });

        return document.GeneratePdf();
    }
}
