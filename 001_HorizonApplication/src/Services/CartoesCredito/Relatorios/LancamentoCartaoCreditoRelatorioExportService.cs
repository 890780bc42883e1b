/*
 * Exports card purchase entries: GerarCsv writes one semicolon-separated line per entry as UTF-8
 * bytes, and GerarPdf renders them as a landscape A4 QuestPDF table with a repeated page header
 * and a footer with generation time and page numbers. Both keep the order of dados and add no
 * totals. The open or closed status is derived the same way in both outputs, from
 * TituloPagarGeradoId alone, so the two formats always agree on it.
 */
using System.Text;
using Horizon.Domain.Entities.CartoesCredito;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.CartoesCredito.Relatorios;

/// <summary>
/// Exports card purchases. An entry with a generated payable is "Fechado", any other "Aberto".
/// </summary>
public class LancamentoCartaoCreditoRelatorioExportService
{
    public byte[] GerarCsv(List<LancamentoCartaoCredito> dados)
    {
        var sb = new StringBuilder();
        // Twelve columns matched only by position; the line written per entry must follow this
        // order.
        sb.AppendLine("Id;DataEmissao;DataVencimentoFatura;NumeroCartao;ApelidoCartao;Titularidade;Descricao;PlanoFinanceiro;CentroCusto;Valor;Situacao;TituloPagarGeradoId");

        foreach (var item in dados)
        {
            var situacao = item.TituloPagarGeradoId.HasValue ? "Fechado" : "Aberto";
            // Semicolons in the free text would shift the columns.
            var descricao = item.Descricao.Replace(";", ",");

            // A null TituloPagarGeradoId interpolates as an empty last field, so an "Aberto" line
            // ends in ';'. A missing CartaoCredito, Titularidade, PlanoFinanceiro or CentroCusto
            // also gives an empty field.
            sb.AppendLine($"{item.Id};{item.DataEmissao:dd/MM/yyyy};{item.DataVencimentoFatura:dd/MM/yyyy};" +
                          $"{item.CartaoCredito?.NumeroCartao};{item.CartaoCredito?.ApelidoCartao};{item.Titularidade?.Nome};" +
                          $"{descricao};{item.PlanoFinanceiro?.Descricao};{item.CentroCusto?.Nome};" +
                          $"{item.Valor:F2};{situacao};{item.TituloPagarGeradoId}");
        }

        // No byte-order mark is written by GetBytes.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<LancamentoCartaoCredito> dados)
    {
        // QuestPDF reads this static license setting at render time, so it is set before building
        // the document.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Lançamentos de Cartão de Crédito").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                // Weights sum to 21, so Descrição (weight 4) takes 4/21 of the 27.7 cm usable
                // width, about 5.3 cm.
                page.Content().Table(table =>
                {
                    // Eight columns; each item adds exactly eight cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Emissão
                        columns.RelativeColumn(2); // Vencimento
                        columns.RelativeColumn(3); // Cartão
                        columns.RelativeColumn(4); // Descrição
                        columns.RelativeColumn(3); // Plano Financeiro
                        columns.RelativeColumn(3); // Centro de Custo
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Situação
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Emissão").Bold().FontSize(9);
                        header.Cell().Text("Vencimento").Bold().FontSize(9);
                        header.Cell().Text("Cartão").Bold().FontSize(9);
                        header.Cell().Text("Descrição").Bold().FontSize(9);
                        header.Cell().Text("Plano Financeiro").Bold().FontSize(9);
                        header.Cell().Text("Centro de Custo").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Valor").Bold().FontSize(9);
                        header.Cell().Text("Situação").Bold().FontSize(9);
                    });

                    // Id, Titularidade and TituloPagarGeradoId stay out of the PDF.
                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.DataEmissao.ToString("dd/MM/yyyy")).FontSize(8);
                        table.Cell().Text(item.DataVencimentoFatura.ToString("dd/MM/yyyy")).FontSize(8);
                        // Number and nickname share one cell; with CartaoCredito not loaded the
                        // cell shows just " - ".
                        table.Cell().Text($"{item.CartaoCredito?.NumeroCartao} - {item.CartaoCredito?.ApelidoCartao}").FontSize(8);
                        table.Cell().Text(item.Descricao).FontSize(8);
                        table.Cell().Text(item.PlanoFinanceiro?.Descricao ?? "").FontSize(8);
                        table.Cell().Text(item.CentroCusto?.Nome ?? "").FontSize(8);
                        // C2 formats with the current culture's currency symbol and separators.
                        table.Cell().AlignRight().Text(item.Valor.ToString("C2")).FontSize(8);
                        table.Cell().Text(item.TituloPagarGeradoId.HasValue ? "Fechado" : "Aberto").FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // Local machine time; page number and total are filled in by QuestPDF on
                        // each page.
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
