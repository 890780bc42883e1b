/*
 * Turns a ContaCaixa list that is already loaded into file bytes. GerarCsv writes a header line
 * and then one line per account. GerarPdf builds a paged QuestPDF table with a title header and a
 * footer that numbers the pages. The two methods share no state except QuestPDF's global license,
 * which GerarPdf sets before it builds. Either method can be called on its own, and an empty list
 * still gives a file that has only the headers.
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
/// Exports cash accounts as semicolon-separated CSV or an A4 PDF table, in list order. The report
/// query fills only the holder's name, so that is what both files show.
/// </summary>
public class ContaCaixaRelatorioExportService
{
    public byte[] GerarCsv(List<ContaCaixa> dados)
    {
        var sb = new StringBuilder();
        sb.AppendLine("Id;NumeroConta;NomeConta;Titularidade;Status");

        foreach (var item in dados)
        {
            var status = item.Ativo ? "Ativo" : "Inativo";
            // A null Titularidade gives an empty fourth field through ?., so the line still has
            // five fields.
            sb.AppendLine($"{item.Id};{item.NumeroConta};{item.NomeConta};{item.Titularidade?.Nome};{status}");
        }

        // GetBytes never writes a UTF-8 byte-order mark. AppendLine ends each line with
        // Environment.NewLine, so line endings follow the server's platform.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<ContaCaixa> dados)
    {
        // QuestPDF needs a license type set before it generates. The setting is static and global,
        // so each export sets it again.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Portrait());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Contas Caixa").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Widths split 2:4:4:1 over 11 parts. Each item adds exactly four cells in
                    // header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // On A4 portrait with 1 cm margins the table has 19 cm, so one part is
                        // about 1.73 cm. The number gets about 3.5 cm, the name and the holder
                        // about 6.9 cm each, and the status about 1.7 cm.
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(4);
                        columns.RelativeColumn(4);
                        columns.RelativeColumn(1);
                    });

                    // QuestPDF repeats this header row on every page the rows run onto.
                    table.Header(header =>
                    {
                        header.Cell().Text("Conta").Bold().FontSize(10);
                        header.Cell().Text("Nome").Bold().FontSize(10);
                        header.Cell().Text("Titular").Bold().FontSize(10);
                        header.Cell().Text("Status").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.NumeroConta).FontSize(9);
                        table.Cell().Text(item.NomeConta).FontSize(9);
                        table.Cell().Text(item.Titularidade?.Nome).FontSize(9);
                        table.Cell().Text(item.Ativo ? "Ativo" : "Inativo").FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The footer prints the server's local time, then the page as "current -
                        // total", for example "Página 2 - 5".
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
