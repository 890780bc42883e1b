/*
 * Renders addition and discount movements on receivable parcels from ready-made
 * RelatorioAcrescimoDescontoReceberDto rows. GerarCsv writes a header and one semicolon-separated
 * line per row as UTF-8 bytes, keeping both the raw and the signed value. GerarPdf lays the rows
 * out in a ten-column landscape A4 table where the movement is shown as an absolute amount with a
 * sign prefix and color taken from ValorSinalizado. Row order follows dados and no totals are
 * computed.
 */
using System.Text;
using Horizon.Application.DTOs.ContasReceber;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

/// <summary>
/// Exports the additions and discounts on receivable parcels. An addition shows "+ " in green, a
/// discount "- " in red, from ValorSinalizado.
/// </summary>
public class AcrescimosDescontosReceberRelatorioExportService
{
    public byte[] GerarCsv(List<RelatorioAcrescimoDescontoReceberDto> dados)
    {
        var sb = new StringBuilder();
        // Twelve columns by position; ValorMovimento and ValorSinalizado are both written with
        // their own signs, so a reader can take direction from ValorSinalizado.
        sb.AppendLine("EvolucaoId;DataRegistro;Titulo;Cliente;Documento;NumeroDocumento;TipoMovimento;PlanoFinanceiro;ValorMovimento;ValorSinalizado;ValorOriginalParcela;ValorAtualParcela");

        foreach (var item in dados)
        {
            // Every F2 number uses the current culture's decimal separator, which cannot split a
            // field because the separator is ';'.
            sb.AppendLine($"{item.EvolucaoId};{item.DataRegistro:dd/MM/yyyy};{item.TituloCodigo};{item.ClienteNome};" +
                          $"{item.DocumentoNome};{item.NumeroDocumento};{item.TipoMovimento};{item.PlanoFinanceiroDescricao};" +
                          $"{item.ValorMovimento:F2};{item.ValorSinalizado:F2};{item.ValorOriginalParcela:F2};{item.ValorAtualParcela:F2}");
        }

        // Encoded without a byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioAcrescimoDescontoReceberDto> dados)
    {
        // QuestPDF's license is a static setting read during generation, so it is set before the
        // document is built.
        QuestPDF.Settings.License = LicenseType.Community;

        var pdf = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1.0f, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Acréscimos e Descontos do Contas a Receber").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                // Weights sum to 22; Cliente and Plano (weight 3) each take about 3.8 cm of the
                // 27.7 cm usable width, the others about 2.5 cm.
                page.Content().Table(table =>
                {
                    // Ten columns; each item adds exactly ten cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(2); // Título
                        columns.RelativeColumn(3); // Cliente
                        columns.RelativeColumn(2); // Documento
                        columns.RelativeColumn(2); // Nº Doc.
                        columns.RelativeColumn(2); // Tipo Mov.
                        columns.RelativeColumn(3); // Plano
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Valor Original
                        columns.RelativeColumn(2); // Valor Atual
                    });

                    // Header order must match the ten cells added per row below.
                    table.Header(header =>
                    {
                        header.Cell().Text("Data").Bold().FontSize(8);
                        header.Cell().Text("Título").Bold().FontSize(8);
                        header.Cell().Text("Cliente").Bold().FontSize(8);
                        header.Cell().Text("Documento").Bold().FontSize(8);
                        header.Cell().Text("Nº Doc.").Bold().FontSize(8);
                        header.Cell().Text("Tipo Mov.").Bold().FontSize(8);
                        header.Cell().Text("Plano Financeiro").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("Valor").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("V. Original").Bold().FontSize(8);
                        header.Cell().AlignRight().Text("V. Atual").Bold().FontSize(8);
                    });

                    foreach (var item in dados)
                    {
                        // Only a strictly positive ValorSinalizado counts as an addition; zero
                        // falls into the "- " prefix and red color together with negatives.
                        string sinalPrefixo = item.ValorSinalizado > 0 ? "+ " : "- ";
                        string corDelta = item.ValorSinalizado > 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;

                        table.Cell().Text(item.DataRegistro.ToString("dd/MM/yyyy")).FontSize(7);
                        table.Cell().Text(item.TituloCodigo).FontSize(7);
                        table.Cell().Text(item.ClienteNome).FontSize(7);
                        table.Cell().Text(item.DocumentoNome).FontSize(7);
                        table.Cell().Text(item.NumeroDocumento).FontSize(7);
                        table.Cell().Text(item.TipoMovimento).FontSize(7);
                        table.Cell().Text(item.PlanoFinanceiroDescricao).FontSize(7);
                        // Math.Abs stops a second sign from the currency format: for
                        // ValorSinalizado -15 and ValorMovimento -15 the cell reads "- " plus 15
                        // in currency, in red, instead of "- -15".
                        table.Cell().AlignRight().Text(sinalPrefixo + Math.Abs(item.ValorMovimento).ToString("C2")).FontColor(corDelta).FontSize(7);
                        table.Cell().AlignRight().Text(item.ValorOriginalParcela.ToString("C2")).FontSize(7);
                        // Valor Atual is bold so the resulting parcel value stands out from the
                        // original.
                        table.Cell().AlignRight().Text(item.ValorAtualParcela.ToString("C2")).Bold().FontSize(7);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // Local machine time; QuestPDF fills in the current and total page numbers
                        // per page.
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9);
                        x.CurrentPageNumber().FontSize(9);
                        x.Span(" - ").FontSize(9);
                        x.TotalPages().FontSize(9);
                    });
                });
            });
        });

        return pdf.GeneratePdf();
    }
}
