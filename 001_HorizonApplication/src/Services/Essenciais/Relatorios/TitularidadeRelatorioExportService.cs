/*
 * Renders titleholders either as a nine-field CSV or as a five-column A4 PDF table, with rows in
 * list order. Tipo "J" becomes "Juridica" (CSV) or "PJ" (PDF), and any other value becomes
 * "Fisica" or "PF". Only Observacoes is cleaned before writing. The PDF leaves out id, status,
 * observations and the code-description field.
 */
using Horizon.Domain.Entities.Essenciais;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;

namespace Horizon.Application.Services.Essenciais.Relatorios;

public class TitularidadeRelatorioExportService
{
    public byte[] GerarCsv(List<Titularidade> dados)
    {
        var sb = new StringBuilder();
        // Nine header names, matched one-for-one by the interpolated fields of each row below.
        sb.AppendLine("Id;Codigo;Nome;CpfCnpj;Tipo;Email;Status;Observacoes;CodigoDescricao");

        foreach (var item in dados)
        {
            var tipo = item.Tipo == "J" ? "Juridica" : "Fisica";
            var status = item.Ativo ? "Ativo" : "Inativo";
            // Line breaks become spaces and semicolons become commas, so a note stays on one line
            // in one column. A null note becomes empty. For example, "a;b\r\nc" is written as "a,b
            // c".
            var obs = item.Observacoes?.Replace("\r", " ").Replace("\n", " ").Replace(";", ",") ?? "";

            sb.AppendLine($"{item.Id};{item.Codigo};{item.Nome};{item.CpfCnpj};{tipo};{item.Email};{status};{obs};{item.CodigoDescricao}");
        }

        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<Titularidade> dados)
    {
        // Sets the global QuestPDF license, which is needed before GeneratePdf.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Portrait());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Titularidades").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    table.ColumnsDefinition(columns =>
                    {
                        // The widths 1:4:2:1:3 total 11 parts. With 19 cm usable, the name gets
                        // about 6.9 cm and the e-mail about 5.2 cm.
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(4);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(3);
                    });

                    table.Header(header =>
                    {
                        header.Cell().Text("Cód.").Bold().FontSize(10);
                        header.Cell().Text("Nome").Bold().FontSize(10);
                        header.Cell().Text("CPF/CNPJ").Bold().FontSize(10);
                        header.Cell().Text("Tipo").Bold().FontSize(10);
                        header.Cell().Text("E-mail").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        // The PDF uses the short labels PF and PJ, unlike the CSV, to fit the
                        // narrowest column.
                        var tipo = item.Tipo == "J" ? "PJ" : "PF";

                        // Five cells per item complete one table row, and the header cells repeat
                        // on each page.
                        table.Cell().Text(item.Codigo).FontSize(9);
                        table.Cell().Text(item.Nome).FontSize(9);
                        table.Cell().Text(item.CpfCnpj).FontSize(9);
                        table.Cell().Text(tipo).FontSize(9);
                        table.Cell().Text(item.Email).FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The footer shows the local generation time, then the current page and
                        // the total page count, which QuestPDF resolves at layout.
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
