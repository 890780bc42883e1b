/*
 * Turns a list of receivable report rows into downloadable bytes, either as semicolon-separated
 * UTF-8 text or as an A4 landscape PDF built with QuestPDF. The two methods are independent and
 * read the same DTO fields. The CSV has fourteen columns and keeps the financial-plan percentage
 * as its own column. The PDF has twelve columns: it merges document type and number into one cell
 * and leaves the percentage out.
 */
using Horizon.Application.DTOs.ContasReceber;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System.Text;

namespace Horizon.Application.Services.ContasReceber.Relatorios
{
    public class ContasReceberRelatorioExportService
    {
        /// <summary>
        /// An empty list yields only the header line. Text fields are written as they are, without
        /// quoting.
        /// </summary>
        public byte[] GerarCsv(List<RelatorioContasReceberDto> dados)
        {
            var sb = new StringBuilder();

            // Cabeçalho
            sb.AppendLine("Titularidade;Centro de Custo;Cliente;Documento;Nº Documento;Parcela;Data de Vencimento;Plano Financeiro;Plano Financeiro %;Valor Bruto;Desconto;Retenção;Valor Líq. Original;Valor Líq. Atual");

            foreach (var item in dados)
            {
                // The fields follow the header order exactly, fourteen per line. ValorLiquido
                // fills "Valor Líq. Original" and ValorLiquidoIncremental fills "Valor Líq.
                // Atual". The numeric formats use the current culture's decimal separator, so
                // 1234.5 becomes "1234.50" or "1234,50". The percentage gets a literal "%"
                // appended, so 12.5 is written as "12.50%".
                sb.AppendLine($"{item.Titularidade};{item.CentroCusto};{item.Cliente};{item.Documento};{item.NumeroDocumento};{item.Parcela};{item.DataVencimento:dd/MM/yyyy};{item.PlanoFinanceiro};{item.PlanoFinanceiroPercentual:0.00}%;{item.ValorBruto:F2};{item.Desconto:F2};{item.Retencao:F2};{item.ValorLiquido:F2};{item.ValorLiquidoIncremental:F2}");
            }

            // Encoding.UTF8.GetBytes emits no byte order mark, so the bytes are exactly the built
            // text.
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        public byte[] GerarPdf(List<RelatorioContasReceberDto> dados)
        {
            // QuestPDF requires a license type before a document is generated. Because this is a
            // process-wide static setting, it is assigned again on every call.
            QuestPDF.Settings.License = QuestPDF.Infrastructure.LicenseType.Community;

            var document = QuestPDF.Fluent.Document.Create(container =>
            {
                container.Page(page =>
                {
                    page.Size(PageSizes.A4.Landscape());
                    page.Margin(1, Unit.Centimetre);

                    page.Header().Column(col =>
                    {
                        col.Item().Text("Horizon Desk - Relatório de Contas a Receber").FontSize(16).SemiBold();
                        col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                        // This empty item exists only to add 10 points of space between the rule
                        // and the table.
                        col.Item().PaddingBottom(10);
                    });

                    page.Content().Table(table =>
                    {
                        // There are twelve relative columns whose weights sum to 27. For example,
                        // Titularidade gets 3/27 (one ninth) of the usable width and Parcela gets
                        // 1/27.
                        table.ColumnsDefinition(columns =>
                        {
                            columns.RelativeColumn(3); // Titularidade
                            columns.RelativeColumn(3); // C Custo
                            columns.RelativeColumn(3); // Cliente
                            columns.RelativeColumn(2); // Doc
                            columns.RelativeColumn(1); // Parc
                            columns.RelativeColumn(2); // Vencimento
                            columns.RelativeColumn(3); // Plano Fin
                            columns.RelativeColumn(2); // Bruto
                            columns.RelativeColumn(2); // Desc
                            columns.RelativeColumn(2); // Ret
                            columns.RelativeColumn(2); // Líquido
                            columns.RelativeColumn(2); // Líq Atual
                        });

                        // QuestPDF fills cells left to right and wraps after twelve. The header
                        // and each data row must therefore add exactly twelve cells, or every
                        // following cell shifts into the wrong column.
                        table.Header(header =>
                        {
                            header.Cell().Text("Titularidade").Bold().FontSize(8);
                            header.Cell().Text("C. Custo").Bold().FontSize(8);
                            header.Cell().Text("Cliente").Bold().FontSize(8);
                            header.Cell().Text("Doc.").Bold().FontSize(8);
                            header.Cell().Text("Parc.").Bold().FontSize(8);
                            header.Cell().Text("Vencimento").Bold().FontSize(8);
                            header.Cell().Text("Plano Fin.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Bruto").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Desc.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Ret.").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Líquido").Bold().FontSize(8);
                            header.Cell().AlignRight().Text("Líq. Atual").Bold().FontSize(8);
                        });

                        // An empty list renders the header row alone.
                        foreach (var item in dados)
                        {
                            table.Cell().Text(item.Titularidade).FontSize(7);
                            table.Cell().Text(item.CentroCusto).FontSize(7);
                            table.Cell().Text(item.Cliente).FontSize(7);
                            // Document type and number share a single cell, separated by a space.
                            table.Cell().Text($"{item.Documento} {item.NumeroDocumento}").FontSize(7);
                            table.Cell().Text($"{item.Parcela}").FontSize(7);
                            table.Cell().Text(item.DataVencimento.ToString("dd/MM/yyyy")).FontSize(7);
                            table.Cell().Text(item.PlanoFinanceiro).FontSize(7);
                            // "C2" formats money with the current culture's currency symbol and
                            // two decimals.
                            table.Cell().AlignRight().Text(item.ValorBruto.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(item.Desconto.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(item.Retencao.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(item.ValorLiquido.ToString("C2")).FontSize(7);
                            table.Cell().AlignRight().Text(item.ValorLiquidoIncremental.ToString("C2")).FontSize(7);
                        }
                    });

                    page.Footer().Column(col =>
                    {
                        col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                        col.Item().AlignCenter().Text(x =>
                        {
                            // DateTime.Now gives the server's local time. The page counter renders
                            // as, for example, "Página 2 - 5", with both numbers filled in by
                            // QuestPDF at layout time.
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
}
