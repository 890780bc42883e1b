/*
 * Turns a list of received-payment report rows into downloadable bytes in two formats:
 * semicolon-separated text encoded as UTF-8, and an A4 landscape PDF table built with QuestPDF.
 * Both methods read the same DTO fields in a fixed column order and share no state, and each call
 * builds its output from scratch. The CSV keeps sixteen columns. The PDF fits thirteen by joining
 * document name and number and leaving out receipt type and plan percentage.
 */
using System.Text;
using Horizon.Application.DTOs.ContasReceber;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

/// <summary>
/// Has no fields, so one instance can serve any number of exports; the only shared thing it touches
/// is QuestPDF's global license setting.
/// </summary>
public class ContasRecebidasRelatorioExportService
{
    // Geração para CSV (Excel)
    public byte[] GerarCsv(List<RelatorioContasRecebidasDto> dados)
    {
        // Rows are appended in list order with no sorting or grouping, so an empty list yields
        // only the header line.
        var sb = new StringBuilder();
        
        // Cabeçalho CSV
        sb.AppendLine("Titularidade;Centro de Custo;Cliente;Documento;Nº Documento;Parcela;Data Recebimento;Tipo Recebimento;Plano Financeiro;Plano Financeiro %;Valor Bruto;Desconto;Retenção;Valor Recebido;Titularidade da Conta;Conta de Recebimento");

        foreach (var item in dados)
        {
            // Each row must keep the header's sixteen fields in the same order. F2 uses the
            // current culture, so 1234.5 prints as 1234,50 under pt-BR. The % sign sits outside
            // the format, so a stored 12.5 prints as 12.50% and is not multiplied by 100.
            sb.AppendLine($"{item.Titularidade};" +
                          $"{item.CentroCusto};" +
                          $"{item.Cliente};" +
                          $"{item.Documento};" +
                          $"{item.NumeroDocumento};" +
                          $"{item.Parcela};" +
                          $"{item.DataRecebimento:dd/MM/yyyy};" +
                          $"{item.TipoBaixa};" +
                          $"{item.PlanoFinanceiro};" +
                          $"{item.PlanoFinanceiroPercentual:0.00}%;" +
                          $"{item.ValorBruto:F2};" +
                          $"{item.Desconto:F2};" +
                          $"{item.Retencao:F2};" +
                          $"{item.ValorRecebido:F2};" +
                          $"{item.TitularidadeConta};" +
                          $"{item.ContaRecebimento}");
        }

        // Codificação UTF-8
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    // Geração para PDF usando QuestPDF
    public byte[] GerarPdf(List<RelatorioContasRecebidasDto> dados)
    {
        // QuestPDF needs a license type before it will generate, and this writes a process-wide
        // static value on every call.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = QuestPDF.Fluent.Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre); // Reduzir margem global em centímetros para expandir a tabela

                page.Header().Column(col => 
                {
                    col.Item().Text("Horizon Desk - Relatório de Contas Recebidas")
                        .FontSize(16).SemiBold();
                    
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    // This empty item only adds 10 points of space between the rule and the table.
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Ajustando as larguras para caber todas as colunas no A4 deitado
                    table.ColumnsDefinition(columns =>
                    {
                        // The relative weights sum to 31, and landscape A4 leaves about 27.7 cm
                        // inside the 1 cm margins. Parcela therefore gets about 0.9 cm, and each
                        // weight-3 column gets about 2.7 cm.
                        columns.RelativeColumn(3); // Titularidade
                        columns.RelativeColumn(3); // Centro de Custo
                        columns.RelativeColumn(3); // Cliente
                        columns.RelativeColumn(2); // Documento
                        columns.RelativeColumn(1); // Parcela
                        columns.RelativeColumn(2); // Data Recebimento
                        columns.RelativeColumn(3); // Plano Financeiro
                        columns.RelativeColumn(2); // Bruto
                        columns.RelativeColumn(2); // Desconto
                        columns.RelativeColumn(2); // Retenção
                        columns.RelativeColumn(2); // Valor Recebido
                        columns.RelativeColumn(3); // Titularidade da Conta
                        columns.RelativeColumn(3); // Conta Recebimento
                    });

                    // One header cell per defined column, thirteen in all; QuestPDF repeats the
                    // table header on every page the table spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Titularidade").FontSize(9).Bold();
                        header.Cell().Text("C. Custo").FontSize(9).Bold();
                        header.Cell().Text("Cliente").FontSize(9).Bold();
                        header.Cell().Text("Doc.").FontSize(9).Bold();
                        header.Cell().Text("Parc.").FontSize(9).Bold();
                        header.Cell().Text("Dt. Pgto").FontSize(9).Bold();
                        header.Cell().Text("Plano Fin.").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Bruto").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Desc.").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Ret.").FontSize(9).Bold();
                        header.Cell().AlignRight().Text("Pago").FontSize(9).Bold();
                        header.Cell().Text("Titular Conta").FontSize(9).Bold();
                        header.Cell().Text("Conta Pagto.").FontSize(9).Bold();
                    });

                    // Cells fill the grid left to right and wrap after thirteen. Each item must
                    // add exactly thirteen cells in column order, or later values shift into the
                    // wrong columns.
                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.Titularidade).FontSize(8);
                        table.Cell().Text(item.CentroCusto).FontSize(8);
                        table.Cell().Text(item.Cliente).FontSize(8);
                        // Document name and number share one cell, joined by a space.
                        table.Cell().Text(item.Documento + " " + item.NumeroDocumento).FontSize(8);
                        table.Cell().Text(item.Parcela).FontSize(8);
                        table.Cell().Text(item.DataRecebimento.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(item.PlanoFinanceiro).FontSize(8);
                        // C2 formats as currency in the current culture, so the symbol and
                        // separators follow the server's settings.
                        table.Cell().AlignRight().Text($"{item.ValorBruto:C2}").FontSize(8);
                        table.Cell().AlignRight().Text($"{item.Desconto:C2}").FontSize(8);
                        table.Cell().AlignRight().Text($"{item.Retencao:C2}").FontSize(8);
                        table.Cell().AlignRight().Text($"{item.ValorRecebido:C2}").FontSize(8);
                        table.Cell().Text(item.TitularidadeConta).FontSize(8);
                        table.Cell().Text(item.ContaRecebimento).FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp comes from the server's local clock. QuestPDF fills in the
                        // page number and total for each page, giving for example Página 2 - 5.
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
