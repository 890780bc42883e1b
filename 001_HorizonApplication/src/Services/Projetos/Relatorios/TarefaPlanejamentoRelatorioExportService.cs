/*
 * Turns scheduled tasks into report bytes, either UTF-8 CSV or a landscape QuestPDF table, in list
 * order. Each row combines the entry's own dates, duration and daily value with fields read
 * through two navigations, Planejamento and TarefaProjeto. When a navigation is null, its text
 * fields become empty and the task's total value becomes zero, so missing related data does not
 * stop an export. GerarPdf sets the process-wide QuestPDF license before it builds the document.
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
/// Exports scheduled tasks with their plan, dates, duration and planned daily value as
/// semicolon-separated CSV or a landscape A4 PDF table. Rows are written in list order.
/// </summary>
public class TarefaPlanejamentoRelatorioExportService
{
    public byte[] GerarCsv(List<TarefaPlanejamento> dados)
    {
        var sb = new StringBuilder();
        sb.AppendLine("Id;PlanejamentoId;Planejamento;Mascara;Tipo;Descricao;DataInicio;DataTermino;DuracaoDias;ValorTotal;ValorDiarioPlanejado");

        foreach (var item in dados)
        {
            // The related task is read once so the row can null-check it for each of the four
            // fields that come from it.
            var tarefa = item.TarefaProjeto;
            // These eleven fields match the header. A missing task gives empty Mascara, Tipo and
            // Descricao, but ValorTotal still prints as "0.00", or "0,00" depending on culture,
            // because ?? 0 supplies a value before F2 formats it.
            sb.AppendLine($"{item.Id};{item.PlanejamentoId};{item.Planejamento?.Nome};{tarefa?.Mascara};{tarefa?.Tipo};{tarefa?.Descricao};{item.DataInicio:dd/MM/yyyy};{item.DataTermino:dd/MM/yyyy};{item.DuracaoDias};{(tarefa?.ValorTotal ?? 0):F2};{item.ValorDiarioPlanejado:F2}");
        }

        // GetBytes writes no byte-order mark.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<TarefaPlanejamento> dados)
    {
        // This is a process-wide setting and must be in place before GeneratePdf runs.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                // Landscape leaves 27.7 cm of width between the 1 cm margins for the eight
                // columns.
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Tarefas Planejadas").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Each item adds exactly eight cells in header order.
                    table.ColumnsDefinition(columns =>
                    {
                        // The weights total 19 units, so one unit is about 1.46 cm. Descrição gets
                        // about 7.3 cm and Dias about 1.5 cm.
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(5);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(2);
                    });

                    // The PDF leaves out the CSV's Id, PlanejamentoId and Tipo fields. This header
                    // row repeats on every page.
                    table.Header(header =>
                    {
                        header.Cell().Text("Planejamento").Bold().FontSize(10);
                        header.Cell().Text("Máscara").Bold().FontSize(10);
                        header.Cell().Text("Descrição").Bold().FontSize(10);
                        header.Cell().Text("Início").Bold().FontSize(10);
                        header.Cell().Text("Término").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("Dias").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("V. Total").Bold().FontSize(10);
                        header.Cell().AlignRight().Text("V. Diário").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        var tarefa = item.TarefaProjeto;

                        table.Cell().Text(item.Planejamento?.Nome ?? "").FontSize(9);
                        table.Cell().Text(tarefa?.Mascara ?? "").FontSize(9);
                        table.Cell().Text(tarefa?.Descricao ?? "").FontSize(9);
                        // DataInicio and DataTermino are non-nullable DateTime values here, so
                        // they need no empty fallback, and the CSV always prints them too.
                        table.Cell().Text(item.DataInicio.ToString("dd/MM/yyyy")).FontSize(9);
                        table.Cell().Text(item.DataTermino.ToString("dd/MM/yyyy")).FontSize(9);
                        table.Cell().AlignRight().Text(item.DuracaoDias.ToString()).FontSize(9);
                        // A missing task shows a zero currency amount, such as "R$ 0,00" under
                        // pt-BR, which matches the zero in the CSV.
                        table.Cell().AlignRight().Text((tarefa?.ValorTotal ?? 0).ToString("C2")).FontSize(9);
                        table.Cell().AlignRight().Text(item.ValorDiarioPlanejado.ToString("C2")).FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp is local server time. Page number and total are resolved
                        // after layout, giving for example "Página 1 - 3".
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
