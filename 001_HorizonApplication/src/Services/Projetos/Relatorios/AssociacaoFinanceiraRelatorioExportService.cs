/*
 * Turns RelatorioAssociacaoFinanceiraDto rows into download bytes, where each row is one link of a
 * task to a payable or receivable instalment. GerarCsv writes one 18-field line per row. GerarPdf
 * builds a landscape QuestPDF table with a title, a repeating header and a page-numbered footer,
 * and colours each amount by the row's origin. The methods share no state besides QuestPDF's
 * global license, and both keep the list's order. An empty list gives headers only.
 */
using Horizon.Application.DTOs.Projetos;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;

namespace Horizon.Application.Services.Projetos.Relatorios;

/// <summary>
/// Exports task links to payable and receivable instalments. The CSV carries every field of the
/// row for analysis; the PDF shows the project, task, origin, person, document, plan, instalment
/// and amount.
/// </summary>
public class AssociacaoFinanceiraRelatorioExportService
{
    public byte[] GerarCsv(List<RelatorioAssociacaoFinanceiraDto> dados)
    {
        var sb = new StringBuilder();
        // There are eighteen names, and the line per item writes the same eighteen values in this
        // order.
        sb.AppendLine("AssociacaoId;TipoAssociacao;ProjetoId;Projeto;TarefaId;Mascara;DocumentoId;Documento;NumeroDocumento;CredorClienteId;CredorCliente;PlanoFinanceiroId;PlanoFinanceiro;ParcelaId;NumeroParcela;ValorAssociado;ValorLiquidoPagar;ValorLiquidoReceber");

        // F2 formats amounts with the current culture. Under pt-BR, 1234.5 is written "1234,50":
        // two decimals, no thousands separator, and a comma that does not clash with the semicolon
        // delimiter.
        foreach (var item in dados)
        {
            // A null net value (the other side's) is written as an empty field.
            sb.AppendLine($"{item.AssociacaoId};{item.TipoAssociacao};{item.ProjetoId};{item.ProjetoNome};{item.TarefaId};{item.Mascara};{item.DocumentoId};{item.DocumentoNome};{item.NumeroDocumento};{item.CredorClienteId};{item.CredorClienteNome};{item.PlanoFinanceiroId};{item.PlanoFinanceiroNome};{item.ParcelaId};{item.NumeroParcela};{item.ValorAssociado:F2};{item.ValorLiquidoPagar:F2};{item.ValorLiquidoReceber:F2}");
        }

        // GetBytes writes no UTF-8 byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioAssociacaoFinanceiraDto> dados)
    {
        // QuestPDF needs a license type before generating. The setting is global and is set again
        // on each call.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Associação Financeira").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Each item adds exactly nine cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // The widths 3:2:2:3:2:2:3:1:2 sum to 20 parts. Landscape A4 with 1 cm
                        // margins leaves 27.7 cm, about 1.39 cm a part. Project, person and plan
                        // get about 4.2 cm each and the instalment number about 1.4 cm.
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(2);
                    });

                    table.Header(header =>
                    {
                        // Header text is 9 pt and row text 8 pt, one size below the other reports,
                        // so that nine columns fit.
                        header.Cell().Text("Projeto").Bold().FontSize(9);
                        header.Cell().Text("Máscara").Bold().FontSize(9);
                        header.Cell().Text("Origem").Bold().FontSize(9);
                        header.Cell().Text("Credor / Cliente").Bold().FontSize(9);
                        header.Cell().Text("Documento").Bold().FontSize(9);
                        header.Cell().Text("Nº Doc.").Bold().FontSize(9);
                        header.Cell().Text("Plano Financeiro").Bold().FontSize(9);
                        // The last two headers are right-aligned to sit over their right-aligned
                        // numbers.
                        header.Cell().AlignRight().Text("Parc.").Bold().FontSize(9);
                        header.Cell().AlignRight().Text("Valor Associado").Bold().FontSize(9);
                    });

                    // An empty list leaves only the header row.
                    foreach (var item in dados)
                    {
                        // Payables are shown in red and receivables in green.
                        var cor = item.TipoAssociacao == "Pagar" ? Colors.Red.Darken2 : Colors.Green.Darken2;

                        // Only an exact "Pagar" is shown in red. Any other origin, "Receber"
                        // included, is shown in green.
                        table.Cell().Text(item.ProjetoNome).FontSize(8);
                        table.Cell().Text(item.Mascara).FontSize(8);
                        table.Cell().Text(item.TipoAssociacao).FontSize(8);
                        table.Cell().Text(item.CredorClienteNome).FontSize(8);
                        table.Cell().Text(item.DocumentoNome).FontSize(8);
                        table.Cell().Text(item.NumeroDocumento).FontSize(8);
                        table.Cell().Text(item.PlanoFinanceiroNome).FontSize(8);
                        // The instalment number and the amount use the current culture. "C2" adds
                        // its currency symbol, so 1234.5 under pt-BR shows as "R$ 1.234,50".
                        table.Cell().AlignRight().Text(item.NumeroParcela.ToString()).FontSize(8);
                        table.Cell().AlignRight().Text(item.ValorAssociado.ToString("C2")).FontColor(cor).FontSize(8);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The footer shows the local generation time and the page as "current -
                        // total".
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
