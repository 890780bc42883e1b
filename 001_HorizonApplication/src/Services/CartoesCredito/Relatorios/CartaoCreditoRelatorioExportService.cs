/*
 * Turns a list of cards into report bytes in two independent formats: GerarCsv builds one header
 * line plus one semicolon-separated line per card and encodes it as UTF-8, and GerarPdf lays the
 * same list out as a QuestPDF table on landscape A4 pages. Neither method sorts or filters, so
 * rows follow the order of dados, and an empty list still yields the header line or a header-only
 * table. Related entities are read with null-conditional access, so a card loaded without Banco,
 * Titularidade or ContaBanco gets empty fields instead of an exception.
 */
using System.Text;
using Horizon.Domain.Entities.CartoesCredito;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.CartoesCredito.Relatorios;

/// <summary>
/// Exports credit cards. The CSV carries every field including notes; the PDF shows the card,
/// its bank, holder and account, limit and balances.
/// </summary>
public class CartaoCreditoRelatorioExportService
{
    public byte[] GerarCsv(List<CartaoCredito> dados)
    {
        var sb = new StringBuilder();
        // Thirteen names, matched to the values only by position, so the interpolated line below
        // must keep this exact order.
        sb.AppendLine("Id;NumeroCartao;ApelidoCartao;BandeiraCartao;Banco;Titularidade;ContaCorrente;Limite;SaldoInicial;SaldoAtual;DataInicializacao;Status;Observacoes");

        foreach (var item in dados)
        {
            var status = item.Ativo ? "Ativo" : "Inativo";
            // Line breaks and semicolons in the notes would split the row or the field.
            var obs = item.Observacoes?.Replace("\r", " ").Replace("\n", " ").Replace(";", ",") ?? "";

            // F2 uses the current culture, so 1500 becomes 1500.00 or 1500,00; a comma decimal
            // cannot split a field because the separator is ';'. In dd/MM/yyyy the '/' is the
            // culture's date separator.
            sb.AppendLine($"{item.Id};{item.NumeroCartao};{item.ApelidoCartao};{item.BandeiraCartao};" +
                          $"{item.Banco?.Nome};{item.Titularidade?.Nome};{item.ContaBanco?.NumeroConta};" +
                          $"{item.Limite:F2};{item.SaldoInicial:F2};{item.SaldoAtual:F2};" +
                          $"{item.DataInicializacao:dd/MM/yyyy};{status};{obs}");
        }

        // Encoding.UTF8.GetBytes emits no byte-order mark, so the bytes begin directly with the
        // header text.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<CartaoCredito> dados)
    {
        // License is a process-wide static QuestPDF setting read when the document is generated,
        // so it is set here before every render.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Cartões de Crédito").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                // Widths are relative: the weights sum to 19, so of the 27.7 cm usable width (29.7
                // cm landscape minus two 1 cm margins) Apelido, weight 3, gets about 4.4 cm.
                page.Content().Table(table =>
                {
                    // Nine columns; each item adds exactly nine cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(1); // Final
                        columns.RelativeColumn(3); // Apelido
                        columns.RelativeColumn(2); // Bandeira
                        columns.RelativeColumn(3); // Banco
                        columns.RelativeColumn(3); // Titular
                        columns.RelativeColumn(2); // Conta
                        columns.RelativeColumn(2); // Limite
                        columns.RelativeColumn(2); // Saldo Atual
                        columns.RelativeColumn(1); // Status
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Final").Bold().FontSize(9);
                        header.Cell().Text("Apelido").Bold().FontSize(9);
                        header.Cell().Text("Bandeira").Bold().FontSize(9);
                        header.Cell().Text("Banco").Bold().FontSize(9);
                        header.Cell().Text("Titular").Bold().FontSize(9);
                        header.Cell().Text("Conta").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Limite").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Saldo Atual").Bold().FontSize(9);
                        header.Cell().Text("Status").Bold().FontSize(9);
                    });

                    // Of the balances only SaldoAtual is printed; SaldoInicial, DataInicializacao
                    // and Observacoes reach only the CSV.
                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.NumeroCartao).FontSize(8);
                        table.Cell().Text(item.ApelidoCartao).FontSize(8);
                        table.Cell().Text(item.BandeiraCartao).FontSize(8);
                        table.Cell().Text(item.Banco?.Nome ?? "").FontSize(8);
                        table.Cell().Text(item.Titularidade?.Nome ?? "").FontSize(8);
                        table.Cell().Text(item.ContaBanco?.NumeroConta ?? "").FontSize(8);
                        // C2 adds the current culture's currency symbol, unlike the bare F2
                        // numbers in the CSV.
                        table.Cell().AlignRight().Text(item.Limite.ToString("C2")).FontSize(8);
                        table.Cell().AlignRight().Text(item.SaldoAtual.ToString("C2")).FontSize(8);
                        table.Cell().Text(item.Ativo ? "Ativo" : "Inativo").FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // DateTime.Now is the machine's local time; CurrentPageNumber and
                        // TotalPages are filled per page by QuestPDF, giving e.g. "Página 2 - 5".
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
