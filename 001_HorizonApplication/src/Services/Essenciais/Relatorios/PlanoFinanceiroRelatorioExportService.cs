/*
 * Turns a list of financial plans into a report file: either a semicolon-separated UTF-8 CSV or an
 * A4 portrait PDF built with QuestPDF. Both outputs map Tipo "S" to "Sintética" and any other
 * value, including null, to "Analítica", and map Ativo to "Ativo" or "Inativo". Rows keep the
 * list's order. The PDF also prefixes descriptions with IndentacaoVisual and sets synthetic rows
 * in semibold.
 */
using Horizon.Domain.Entities.Essenciais;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class PlanoFinanceiroRelatorioExportService
{
    public byte[] GerarCsv(List<PlanoFinanceiro> dados)
    {
        var sb = new StringBuilder();
        // The header names six columns, and each row below writes six fields in the same order.
        // Both must change together.
        sb.AppendLine("Id;PaiId;Codigo;Descricao;Tipo;Status");

        foreach (var item in dados)
        {
            var tipo = item.Tipo == "S" ? "Sintética" : "Analítica";
            var status = item.Ativo ? "Ativo" : "Inativo";
            // Fields are interpolated as they are, and a null value becomes an empty field. For
            // example, a null PaiId gives "3;;1.01;Caixa;Analítica;Ativo".
            sb.AppendLine($"{item.Id};{item.PaiId};{item.Codigo};{item.Descricao};{tipo};{status}");
        }

        // Encoding.UTF8.GetBytes returns only the encoded text, with no byte-order mark in front.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<PlanoFinanceiro> dados)
    {
        // QuestPDF needs a license before GeneratePdf. This is a static setting, so it applies to
        // every document generated in the process.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Portrait());
                page.Margin(1, Unit.Centimetre);

                // Page header: a title, a grey rule, and an empty item that only adds 10 points of
                // space below.
                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Plano Financeiro").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    table.ColumnsDefinition(columns =>
                    {
                        // The relative widths 2:5:2:1 split the usable width into tenths. On A4
                        // with 1 cm margins (19 cm usable) that gives about 3.8, 9.5, 3.8 and 1.9
                        // cm, so the description gets half.
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(5);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(1);
                    });

                    // The table header is repeated at the top of every page the table spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Máscara da Conta").Bold().FontSize(10);
                        header.Cell().Text("Descrição").Bold().FontSize(10);
                        header.Cell().Text("Tipo").Bold().FontSize(10);
                        header.Cell().Text("Status").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        var tipo = item.Tipo == "S" ? "Sintética" : "Analítica";
                        var status = item.Ativo ? "Ativo" : "Inativo";

                        // The indentation prefix is used only in the PDF. The CSV writes the bare
                        // description.
                        var descricaoIndentada = item.IndentacaoVisual + item.Descricao;

                        // Both branches must emit exactly four cells. Otherwise every later row
                        // would shift across columns.
                        if (item.Tipo == "S")
                        {
                            table.Cell().Text(item.Codigo).SemiBold().FontSize(9);
                            table.Cell().Text(descricaoIndentada).SemiBold().FontSize(9);
                            table.Cell().Text(tipo).SemiBold().FontSize(9);
                            table.Cell().Text(status).SemiBold().FontSize(9);
                        }
                        else
                        {
                            table.Cell().Text(item.Codigo).FontSize(9);
                            table.Cell().Text(descricaoIndentada).FontSize(9);
                            table.Cell().Text(tipo).FontSize(9);
                            table.Cell().Text(status).FontSize(9);
                        }
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp comes from the local clock when the document is composed.
                        // QuestPDF fills in the page number and page count during layout, giving
                        // text such as "Página 2 - 5".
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
