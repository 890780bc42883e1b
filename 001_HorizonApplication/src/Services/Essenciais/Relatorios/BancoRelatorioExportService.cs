/*
 * Turns a list of Banco into report files held wholly in memory. GerarCsv writes a header plus one
 * line per bank. GerarPdf uses QuestPDF to lay the same banks out as a titled table with a dated,
 * paginated footer. The two methods share no state and can be called in either order.
 */
using Horizon.Domain.Entities.Essenciais;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;

namespace Horizon.Application.Services.Essenciais.Relatorios;

/// <summary>
/// Exports banks as semicolon-separated CSV or an A4 PDF table, in list order.
/// </summary>
public class BancoRelatorioExportService
{
    public byte[] GerarCsv(List<Banco> dados)
    {
        var sb = new StringBuilder();
        // AppendLine ends rows with Environment.NewLine, so line breaks follow the host platform.
        // An empty list yields just this header, and a null list throws in the foreach.
        sb.AppendLine("Id;Codigo;Nome;Status");

        foreach (var item in dados)
        {
            var status = item.Ativo ? "Ativo" : "Inativo";
            // A bank with Id 3, Codigo "10", Nome "Alfa" and Ativo true gives the row
            // 3;10;Alfa;Ativo.
            sb.AppendLine($"{item.Id};{item.Codigo};{item.Nome};{status}");
        }

        // GetBytes writes no byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<Banco> dados)
    {
        // QuestPDF will not generate without a license type. Setting this process-wide value on
        // each call keeps it in place whichever export runs first.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Portrait());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Bancos").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Each item adds exactly three cells, in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // The widths split 1:5:1 over seven parts. On A4 portrait with 1 cm
                        // margins, the 19 cm width gives about 2.7, 13.6 and 2.7 cm.
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(5);
                        columns.RelativeColumn(1);
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Cód.").Bold().FontSize(10);
                        header.Cell().Text("Nome").Bold().FontSize(10);
                        header.Cell().Text("Status").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.Codigo).FontSize(9);
                        table.Cell().Text(item.Nome).FontSize(9);
                        table.Cell().Text(item.Ativo ? "Ativo" : "Inativo").FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // DateTime.Now is local time. In the format, "/" and ":" are the current
                        // culture's date and time separators.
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
