/*
 * Turns a list of plans into report bytes, either UTF-8 CSV text or a QuestPDF document, without
 * reordering or filtering rows. Both methods read each plan's own fields plus its Projeto
 * navigation, so a plan whose Projeto is null gets an empty project name rather than an error. The
 * two methods are independent and keep no state; the only shared effect is the process-wide
 * QuestPDF license that GerarPdf sets.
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
/// Exports plans with their project's name as semicolon-separated CSV or an A4 PDF table. Rows are
/// written in list order.
/// </summary>
public class PlanejamentoRelatorioExportService
{
    public byte[] GerarCsv(List<Planejamento> dados)
    {
        var sb = new StringBuilder();
        // Header and rows must keep the same seven fields in the same order. A null Projeto or
        // null date interpolates as an empty field, so a plan without DataTermino ends its line
        // with a trailing semicolon.
        sb.AppendLine("Id;Codigo;Nome;ProjetoId;Projeto;DataInicio;DataTermino");

        foreach (var item in dados)
        {
            sb.AppendLine($"{item.Id};{item.Codigo};{item.Nome};{item.ProjetoId};{item.Projeto?.Nome};{item.DataInicio:dd/MM/yyyy};{item.DataTermino:dd/MM/yyyy}");
        }

        // GetBytes writes no byte-order mark, so the result is just the UTF-8 bytes of the text.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<Planejamento> dados)
    {
        // The license is a static setting for the whole process and must be in place before
        // GeneratePdf runs.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Portrait());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Planejamentos").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Each item adds exactly five cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // The weights total 13 units of the 19 cm between the margins, so
                        // Planejamento and Projeto each get 4/13, about 5.8 cm.
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(4);
                        columns.RelativeColumn(4);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                    });

                    // QuestPDF repeats this header row at the top of every page the table spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Cód.").Bold().FontSize(10);
                        header.Cell().Text("Planejamento").Bold().FontSize(10);
                        header.Cell().Text("Projeto").Bold().FontSize(10);
                        header.Cell().Text("Início").Bold().FontSize(10);
                        header.Cell().Text("Término").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        table.Cell().Text(item.Codigo).FontSize(9);
                        table.Cell().Text(item.Nome).FontSize(9);
                        table.Cell().Text(item.Projeto?.Nome ?? "").FontSize(9);
                        table.Cell().Text(item.DataInicio?.ToString("dd/MM/yyyy") ?? "").FontSize(9);
                        table.Cell().Text(item.DataTermino?.ToString("dd/MM/yyyy") ?? "").FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp uses the server's local clock. Page number and total are
                        // filled in after layout, giving for example "Página 2 - 5".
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
