/*
 * Turns project tasks into report bytes, either UTF-8 CSV or a landscape QuestPDF table, in list
 * order. CSV rows carry ids, type, unit code and two-decimal quantities and values. PDF rows drop
 * the ids, format quantity with grouping and show the values as currency. A null Projeto or
 * UnidadeMedida navigation yields empty text in both formats. GerarPdf sets the process-wide
 * QuestPDF license first.
 */
using Horizon.Domain.Entities.Projetos;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;

namespace Horizon.Application.Services.Projetos.Relatorios;

/// <summary>
/// Exports the project task tree (EAP) as semicolon-separated CSV or a landscape A4 PDF table.
/// Rows are written in list order; synthetic tasks are bolded in the PDF.
/// </summary>
public class TarefaProjetoRelatorioExportService
{
    public byte[] GerarCsv(List<TarefaProjeto> dados)
    {
        var sb = new StringBuilder();
        sb.AppendLine("Id;ProjetoId;Projeto;Mascara;Tipo;Descricao;Unidade;Quantidade;ValorUnitario;ValorTotal");

        foreach (var item in dados)
        {
            // These ten fields match the header. Quantidade, ValorUnitario and ValorTotal use F2,
            // with no grouping and the culture's decimal separator, so 1234.5 becomes "1234,50"
            // under pt-BR.
            sb.AppendLine($"{item.Id};{item.ProjetoId};{item.Projeto?.Nome};{item.Mascara};{item.Tipo};{item.Descricao};{item.UnidadeMedida?.Codigo};{item.Quantidade:F2};{item.ValorUnitario:F2};{item.ValorTotal:F2}");
        }

        // GetBytes writes no byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<TarefaProjeto> dados)
    {
        // This is a process-wide setting and must be in place before GeneratePdf runs.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório da EAP (Tarefas do Projeto)").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Each item adds exactly eight cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // The weights total 19 units of the 27.7 cm landscape width, about 1.46 cm
                        // each. Descrição gets about 7.3 cm and Un. about 1.5 cm.
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(5);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                    });

                    // The header row repeats on each page and lists eight of the CSV's fields,
                    // leaving out the ids.
                    table.Header(header =>
                    {
                        header.Cell().Text("Projeto").Bold().FontSize(10);
                        header.Cell().Text("Máscara").Bold().FontSize(10);
                        header.Cell().Text("Descrição").Bold().FontSize(10);
                        header.Cell().Text("Tipo").Bold().FontSize(10);
                        header.Cell().Text("Un.").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("Qtd.").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("V. Unitário").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("V. Total").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        // Synthetic tasks are bolded so group rows stand out from leaf tasks.
                        if (item.Tipo == "Sintética")
                        {
                            // The Tipo match is exact and case- and accent-sensitive, so
                            // "sintética" or "Sintetica" falls to the regular branch. Both
                            // branches must write the same eight cells in the same order, or later
                            // cells shift into the wrong columns.
                            table.Cell().Text(item.Projeto?.Nome ?? "").SemiBold().FontSize(9);
                            table.Cell().Text(item.Mascara).SemiBold().FontSize(9);
                            table.Cell().Text(item.Descricao).SemiBold().FontSize(9);
                            table.Cell().Text(item.Tipo).SemiBold().FontSize(9);
                            table.Cell().Text(item.UnidadeMedida?.Codigo ?? "").SemiBold().FontSize(9);
                            // N2 groups thousands, unlike the CSV's F2, so 1234.5 shows as
                            // "1.234,50" under pt-BR.
                            table.Cell().AlignRight().Text(item.Quantidade.ToString("N2")).SemiBold().FontSize(9);
                            // C2 adds the culture's currency symbol, so 10 shows as "R$ 10,00"
                            // under pt-BR.
                            table.Cell().AlignRight().Text(item.ValorUnitario.ToString("C2")).SemiBold().FontSize(9);
                            table.Cell().AlignRight().Text(item.ValorTotal.ToString("C2")).SemiBold().FontSize(9);
                        }
                        else
                        {
                            // These are the same cells as the synthetic branch, written without
                            // SemiBold.
                            table.Cell().Text(item.Projeto?.Nome ?? "").FontSize(9);
                            table.Cell().Text(item.Mascara).FontSize(9);
                            table.Cell().Text(item.Descricao).FontSize(9);
                            table.Cell().Text(item.Tipo).FontSize(9);
                            table.Cell().Text(item.UnidadeMedida?.Codigo ?? "").FontSize(9);
                            table.Cell().AlignRight().Text(item.Quantidade.ToString("N2")).FontSize(9);
                            table.Cell().AlignRight().Text(item.ValorUnitario.ToString("C2")).FontSize(9);
                            table.Cell().AlignRight().Text(item.ValorTotal.ToString("C2")).FontSize(9);
                        }
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp is local server time. Page number and total are resolved
                        // after layout, giving for example "Página 3 - 4".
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
