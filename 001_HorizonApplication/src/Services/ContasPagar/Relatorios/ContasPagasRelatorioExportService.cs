/*
 * Turns a list of paid-payables report rows into downloadable bytes, either as a
 * semicolon-separated UTF-8 text file or as a landscape A4 PDF table. The class holds no state,
 * and each method builds its output from the list alone, so the two exports can be called in any
 * order. The CSV carries every field of the row. The PDF drops the settlement type and plan
 * percentage and merges document name and number into one cell so the table fits the page.
 */
using Horizon.Application.DTOs.ContasPagar;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System.Text;

namespace Horizon.Application.Services.ContasPagar.Relatorios;

public class ContasPagasRelatorioExportService
{
    /// <summary>
    /// Emits one header line, then one line per row in list order; an empty list yields only the
    /// header line. Numbers and dates follow the current thread culture.
    /// </summary>
    public byte[] GerarCsv(List<RelatorioContasPagasDto> dados)
    {
        var sb = new StringBuilder();
        sb.AppendLine("Titularidade;Centro de Custo;Credor;Documento;Nº Documento;Parcela;Data Pagamento;Tipo Baixa;Plano Financeiro;Plano Financeiro %;Valor Bruto;Desconto;Retenção;Valor Pago;Titularidade da Conta;Conta de Pagamento");

        foreach (var d in dados)
        {
            // The percent sign sits outside the format braces, so the stored value is printed
            // unscaled: 12.5 becomes 12.50%, not 1250%. Amounts use F2, which gives two decimals
            // and no currency symbol.
            sb.AppendLine($"{d.Titularidade};{d.CentroCusto};{d.Credor};{d.Documento};{d.NumeroDocumento};{d.Parcela};{d.DataPagamento:dd/MM/yyyy};{d.TipoBaixa};{d.PlanoFinanceiro};{d.PlanoFinanceiroPercentual:0.00}%;{d.ValorBruto:F2};{d.Desconto:F2};{d.Retencao:F2};{d.ValorPago:F2};{d.TitularidadeConta};{d.ContaPagamento}");
        }

        // GetBytes returns the raw UTF-8 bytes without a byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioContasPagasDto> dados)
    {
        // The license is a process-wide QuestPDF setting and must be assigned before
        // Document.Create runs. It is reassigned on every call.
        QuestPDF.Settings.License = LicenseType.Professional;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);
                
                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Contas Pagas").FontSize(16).SemiBold();
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Thirteen relative weights summing to 31, so a weight-3 column gets 3/31 of
                    // the usable width. The count must match the header cells and the cells added
                    // per row, because the table fills cells left to right and wraps to a new row
                    // after the last column.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(3); // Titularidade
                        columns.RelativeColumn(3); // C. Custo
                        columns.RelativeColumn(3); // Credor
                        columns.RelativeColumn(2); // Doc
                        columns.RelativeColumn(1); // Parc
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(3); // Plano
                        columns.RelativeColumn(2); // Bruto
                        columns.RelativeColumn(2); // Desconto
                        columns.RelativeColumn(2); // Ret
                        columns.RelativeColumn(2); // Pago
                        columns.RelativeColumn(3); // Titular Conta
                        columns.RelativeColumn(3); // Conta Pagto
                    });

                    // Cells placed in the table header repeat at the top of every page the table
                    // spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Titularidade").Bold().FontSize(9);
                        header.Cell().Text("C. Custo").Bold().FontSize(9);
                        header.Cell().Text("Credor").Bold().FontSize(9);
                        header.Cell().Text("Doc.").Bold().FontSize(9);
                        header.Cell().Text("Parc.").Bold().FontSize(9);
                        header.Cell().Text("Dt. Pgto").Bold().FontSize(9);
                        header.Cell().Text("Plano Fin.").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Bruto").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Desc.").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Ret.").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Pago").Bold().FontSize(9);
                        header.Cell().Text("Titular Conta").Bold().FontSize(9);
                        header.Cell().Text("Conta Pagto.").Bold().FontSize(9);
                    });

                    foreach (var d in dados)
                    {
                        table.Cell().Text(d.Titularidade).FontSize(8);
                        table.Cell().Text(d.CentroCusto).FontSize(8);
                        table.Cell().Text(d.Credor).FontSize(8);
                        // Document name and number share one cell, separated by a space, so each
                        // row still has exactly thirteen cells.
                        table.Cell().Text($"{d.Documento} {d.NumeroDocumento}").FontSize(8);
                        table.Cell().Text(d.Parcela).FontSize(8);
                        table.Cell().Text(d.DataPagamento.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(d.PlanoFinanceiro).FontSize(8);
                        // C2 renders each amount as currency, using the current culture's symbol
                        // and separators.
                        table.Cell().AlignRight().Text(d.ValorBruto.ToString("C2")).FontSize(8);
                        table.Cell().AlignRight().Text(d.Desconto.ToString("C2")).FontSize(8);
                        table.Cell().AlignRight().Text(d.Retencao.ToString("C2")).FontSize(8);
                        table.Cell().AlignRight().Text(d.ValorPago.ToString("C2")).FontSize(8);
                        table.Cell().Text(d.TitularidadeConta).FontSize(8);
                        table.Cell().Text(d.ContaPagamento).FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp comes from the server's local clock. Together with the
                        // page spans, the line reads like "Gerado em … | Página 2 - 5".
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9);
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
