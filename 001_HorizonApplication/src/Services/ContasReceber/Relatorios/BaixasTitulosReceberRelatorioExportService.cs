/*
 * Renders receivable settlement rows that arrive flattened into RelatorioBaixaTituloReceberDto, so
 * only plain fields are read here. GerarCsv writes a header and one semicolon-separated line per
 * settlement and returns the UTF-8 bytes; GerarPdf builds an eleven-column table on landscape A4
 * with a title repeated on each page and a footer with time and page numbers. Both follow the
 * order of dados, and an empty list still produces the header.
 */
using System.Text;
using Horizon.Application.DTOs.ContasReceber;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.ContasReceber.Relatorios;

/// <summary>
/// Builds the receivable settlements (baixas) report as a semicolon-separated file or a
/// landscape PDF, one row per settlement.
/// </summary>
public class BaixasTitulosReceberRelatorioExportService
{
    public byte[] GerarCsv(List<RelatorioBaixaTituloReceberDto> dados)
    {
        var sb = new StringBuilder();
        // Thirteen columns matched by position; the per-row line must write values in this order.
        sb.AppendLine("BaixaId;DataBaixa;TipoBaixa;Titulo;Parcela;DataVencimento;Titularidade;Cliente;Documento;NumeroDocumento;ValorBruto;ValorLiquido;ContaRecebimento");

        foreach (var item in dados)
        {
            // A null DataVencimento interpolates as an empty field; F2 values follow the current
            // culture's decimal separator, which does not collide with ';'.
            sb.AppendLine($"{item.BaixaId};{item.DataBaixa:dd/MM/yyyy};{item.TipoBaixa};{item.CodigoTitulo};{item.NumeroParcela};" +
                          $"{item.DataVencimento:dd/MM/yyyy};{item.TitularidadeNome};{item.ClienteNome};{item.DocumentoNome};" +
                          $"{item.NumeroDocumento};{item.ValorBruto:F2};{item.ValorLiquido:F2};{item.ContaRecebimento}");
        }

        // No byte-order mark is added by GetBytes.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioBaixaTituloReceberDto> dados)
    {
        // The static QuestPDF license is read during GeneratePdf, so it is assigned on every call
        // before rendering.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Títulos Recebidos (Baixas)").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                // Weights sum to 25, so of the 27.7 cm usable width Parcela (weight 1) gets about
                // 1.1 cm and Cliente (weight 3) about 3.3 cm.
                page.Content().Table(table =>
                {
                    // Eleven columns; each item adds exactly eleven cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Data Baixa
                        columns.RelativeColumn(2); // Tipo
                        columns.RelativeColumn(2); // Título
                        columns.RelativeColumn(1); // Parcela
                        columns.RelativeColumn(2); // Vencimento
                        columns.RelativeColumn(3); // Titularidade
                        columns.RelativeColumn(3); // Cliente
                        columns.RelativeColumn(3); // Documento
                        columns.RelativeColumn(2); // Bruto
                        columns.RelativeColumn(2); // Líquido
                        columns.RelativeColumn(3); // Conta
                    });

                    // QuestPDF places cells left to right, row by row, so these labels must stay
                    // aligned with the eleven cells added per settlement.
                    table.Header(header =>
                    {
                        header.Cell().Text("Dt. Baixa").Bold().FontSize(9);
                        header.Cell().Text("Tipo").Bold().FontSize(9);
                        header.Cell().Text("Título").Bold().FontSize(9);
                        header.Cell().Text("Parc.").Bold().FontSize(9);
                        header.Cell().Text("Vencimento").Bold().FontSize(9);
                        header.Cell().Text("Titularidade").Bold().FontSize(9);
                        header.Cell().Text("Cliente").Bold().FontSize(9);
                        header.Cell().Text("Documento").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Bruto").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Líquido").Bold().FontSize(9);
                        header.Cell().Text("Conta Receb.").Bold().FontSize(9);
                    });

                    // Exactly eleven cells per row; a missing or extra cell would shift all later
                    // rows by one column.
                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.DataBaixa.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(item.TipoBaixa).FontSize(8);
                        table.Cell().Text(item.CodigoTitulo).FontSize(8);
                        table.Cell().Text(item.NumeroParcela.ToString()).FontSize(8);
                        // A settlement without a due date leaves the cell empty instead of
                        // throwing.
                        table.Cell().Text(item.DataVencimento?.ToString("dd/MM/yyyy") ?? "").FontSize(8);
                        table.Cell().Text(item.TitularidadeNome).FontSize(8);
                        table.Cell().Text(item.ClienteNome).FontSize(8);
                        // Document name and number share one cell joined by a space, while the CSV
                        // keeps them in two columns.
                        table.Cell().Text(item.DocumentoNome + " " + item.NumeroDocumento).FontSize(8);
                        // C2 applies the current culture's currency symbol and separators to both
                        // values.
                        table.Cell().AlignRight().Text(item.ValorBruto.ToString("C2")).FontSize(8);
                        table.Cell().AlignRight().Text(item.ValorLiquido.ToString("C2")).FontSize(8);
                        table.Cell().Text(item.ContaRecebimento).FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // Local machine time; the current and total page numbers are filled in per
                        // page by QuestPDF.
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
