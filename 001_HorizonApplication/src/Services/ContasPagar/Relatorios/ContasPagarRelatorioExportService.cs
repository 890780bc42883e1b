/*
 * Turns a list of accounts-payable report rows into downloadable bytes, either as
 * semicolon-separated text or as a landscape A4 PDF built with QuestPDF. Both methods read the
 * same RelatorioContasPagarDto fields and share no state, so they can be called in any order. The
 * CSV carries fourteen fields, including the plan percentage. The PDF packs twelve columns: it
 * merges document type and number into one cell and leaves out the percentage.
 */
using System.Text;
using Horizon.Application.DTOs.ContasPagar;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasPagar.Relatorios
{
    public class ContasPagarRelatorioExportService
    {
        /// <summary>
        /// Writes one header line, then one semicolon-joined line per item; an empty list yields
        /// only the header. Number and date formatting follows the current culture.
        /// </summary>
        public byte[] GerarCsv(List<RelatorioContasPagarDto> dados)
        {
            var builder = new StringBuilder();

            // Cabeçalho Atualizado
            builder.AppendLine("Titularidade;Centro de Custo;Credor;Documento;Nº Documento;Parcela;Data de Vencimento;Plano Financeiro;Plano Financeiro %;Valor Bruto;Desconto;Retenção;Valor Líquido Original;Valor Líquido Atual");

            foreach (var item in dados)
            {
                // The field order here must match the fourteen header names. The percentage gets
                // two decimals and a literal percent sign: 12.5 becomes 12.50%, or 12,50% under a
                // comma-decimal culture. Money values use F2, with no currency symbol.
                builder.AppendLine(
                    $"{item.Titularidade};" +
                    $"{item.CentroCusto};" +
                    $"{item.Credor};" +
                    $"{item.Documento};" +
                    $"{item.NumeroDocumento};" +
                    $"{item.Parcela};" +
                    $"{item.DataVencimento:dd/MM/yyyy};" +
                    $"{item.PlanoFinanceiro};" +
                    $"{item.PlanoFinanceiroPercentual:0.00}%;" +
                    $"{item.ValorBruto:F2};" +
                    $"{item.Desconto:F2};" +
                    $"{item.Retencao:F2};" +
                    $"{item.ValorLiquido:F2};" +
                    $"{item.ValorLiquidoIncremental:F2}"
                );
            }

            // UTF-8 keeps accented header text such as Líquido intact; GetBytes prepends no byte
            // order mark.
            return Encoding.UTF8.GetBytes(builder.ToString());
        }

        /// <summary>
        /// Defines one page template that QuestPDF repeats as the table overflows, with a title
        /// header, the data table and a footer showing generation time and page count. GeneratePdf
        /// then renders it straight to a byte array.
        /// </summary>
        public byte[] GerarPdf(List<RelatorioContasPagarDto> dados)
        {
            // This is a process-wide static setting and is assigned before the document is built.
            QuestPDF.Settings.License = LicenseType.Community;

            return Document.Create(container =>
            {
                container.Page(page =>
                {
                    page.Size(PageSizes.A4.Landscape());
                    page.Margin(1f, Unit.Centimetre);

                    page.Header().Column(col =>
                    {
                        col.Item().Text("Horizon Desk - Relatório de Contas a Pagar")
                            .SemiBold().FontSize(16);
                        col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                        col.Item().PaddingBottom(10);
                    });

                    page.Content().Table(table =>
                    {
                        // Colunas Atualizadas (Total de 12)
                        table.ColumnsDefinition(columns =>
                        {
                            // Relative weights share the width left after the margins. They sum to
                            // 27, so a weight-3 column gets 3/27 of it and Parcela gets 1/27.
                            columns.RelativeColumn(3); // Titularidade
                            columns.RelativeColumn(3); // Centro Custo
                            columns.RelativeColumn(3); // Credor
                            columns.RelativeColumn(2); // Documento
                            columns.RelativeColumn(1); // Parcela
                            columns.RelativeColumn(2); // Vencimento
                            columns.RelativeColumn(3); // Plano Fin
                            columns.RelativeColumn(2); // Bruto
                            columns.RelativeColumn(2); // Desconto
                            columns.RelativeColumn(2); // Retencao
                            columns.RelativeColumn(2); // Liq Orig
                            columns.RelativeColumn(2); // Liq Inc
                        });

                        // Cells in the table header are repeated at the top of every page the
                        // table spans.
                        table.Header(header =>
                        {
                            header.Cell().Text("Titularidade").Bold().FontSize(8);
                            header.Cell().Text("C. Custo").Bold().FontSize(8);
                            header.Cell().Text("Credor").Bold().FontSize(8);
                            header.Cell().Text("Doc.").Bold().FontSize(8);
                            header.Cell().Text("Parc.").Bold().FontSize(8);
                            header.Cell().Text("Vencimento").Bold().FontSize(8);
                            header.Cell().Text("Plano Fin.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Bruto").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Desc.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Ret.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Valor Líq. Orig.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Líq. Atual").Bold().FontSize(8);
                        });

                        // Cells fill the grid left to right and wrap after the twelfth. Each
                        // iteration must therefore add exactly twelve cells in column order, or
                        // every later row shifts.
                        foreach (var d in dados)
                        {
                            table.Cell().Text(d.Titularidade).FontSize(7);
                            table.Cell().Text(d.CentroCusto).FontSize(7);
                            table.Cell().Text(d.Credor).FontSize(7);
                            // Document type and number share one cell, separated by a space, which
                            // keeps the PDF at twelve columns.
                            table.Cell().Text($"{d.Documento} {d.NumeroDocumento}").FontSize(7);
                            table.Cell().Text(d.Parcela).FontSize(7);
                            table.Cell().Text(d.DataVencimento.ToString("dd/MM/yyyy")).FontSize(7);

                            table.Cell().Text(d.PlanoFinanceiro).FontSize(7);

                            // C2 applies the current culture's currency symbol and separators,
                            // unlike the plain F2 used in the CSV.
                            table.Cell().AlignRight().Text(d.ValorBruto.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(d.Desconto.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(d.Retencao.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(d.ValorLiquido.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(d.ValorLiquidoIncremental.ToString("C2")).FontSize(7);
                        }
                    });

                    page.Footer().Column(col =>
                    {
                        col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                        col.Item().AlignCenter().Text(x =>
                        {
                            // DateTime.Now is read when the footer is composed, so it shows the
                            // server's local time. The page number and total are filled in by
                            // QuestPDF during rendering.
                            x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9);
                            x.CurrentPageNumber().FontSize(9);
                            x.Span(" - ").FontSize(9);
                            x.TotalPages().FontSize(9);
                        });
                    });
                });
            }).GeneratePdf();
        }
    }
}
