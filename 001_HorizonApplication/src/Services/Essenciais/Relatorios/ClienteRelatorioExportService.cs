/*
 * Builds client reports in memory from a list of Cliente. GerarCsv writes one row of nineteen
 * fields per client under a matching header. GerarPdf renders a QuestPDF table with a title and a
 * footer showing the generation time and page count. Both turn Tipo and Ativo into words, share no
 * state and keep list order.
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
/// Exports clients. The CSV carries every field the report query fills, notes included, while the
/// landscape PDF shows code, name, document, type, phone, city and e-mail.
/// </summary>
public class ClienteRelatorioExportService
{
    public byte[] GerarCsv(List<Cliente> dados)
    {
        var sb = new StringBuilder();
        // The row below matches these nineteen names field for field, so adding a column means
        // changing both strings at the same position.
        sb.AppendLine("Id;Codigo;Tipo;Nome;NomeFantasia;CpfCnpj;RgInscricaoEstadual;Email;Telefone;Celular;Cep;Logradouro;Numero;Complemento;Bairro;Cidade;Uf;Status;Observacoes");

        foreach (var item in dados)
        {
            // Only an exact "J" counts as a legal entity. Null, "F" and a lowercase "j" all give
            // "Fisica".
            var tipo = item.Tipo == "J" ? "Juridica" : "Fisica";
            var status = item.Ativo ? "Ativo" : "Inativo";
            // Only the notes are flattened, as in the holders' report: line breaks become spaces
            // and semicolons commas, so a note stays in one row and one field.
            var obs = item.Observacoes?.Replace("\r", " ").Replace("\n", " ").Replace(";", ",") ?? "";

            // Notes "linha1\r\nA;B" become "linha1  A,B", with two spaces where \r\n stood. Null
            // notes give an empty last field.
            sb.AppendLine($"{item.Id};{item.Codigo};{tipo};{item.Nome};{item.NomeFantasia};{item.CpfCnpj};{item.RgInscricaoEstadual};{item.Email};{item.Telefone};{item.Celular};{item.Cep};{item.Logradouro};{item.Numero};{item.Complemento};{item.Bairro};{item.Cidade};{item.Uf};{status};{obs}");
        }

        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<Cliente> dados)
    {
        // This is set before Document.Create because QuestPDF will not generate without a license
        // type. The setting is process-wide.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                // Landscape A4 leaves 27.7 cm between the 1 cm margins, so one width part is about
                // 1.63 cm and the name column about 8.1 cm.
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Clientes").SemiBold().FontSize(16);
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Widths split 1:5:2:1:2:3:3 over 17 parts. Each item adds exactly seven cells
                    // in header order, or later cells shift columns.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(5);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(2);
                        columns.RelativeColumn(3);
                        columns.RelativeColumn(3);
                    });

                    // The header row repeats at the top of each page the table spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Cód.").Bold().FontSize(10);
                        header.Cell().Text("Nome / Razão Social").Bold().FontSize(10);
                        header.Cell().Text("CPF/CNPJ").Bold().FontSize(10);
                        header.Cell().Text("Tipo").Bold().FontSize(10);
                        header.Cell().Text("Telefone").Bold().FontSize(10);
                        header.Cell().Text("Cidade/UF").Bold().FontSize(10);
                        header.Cell().Text("E-mail").Bold().FontSize(10);
                    });

                    foreach (var item in dados)
                    {
                        // The PDF uses the short forms PJ and PF by the same rule as the CSV: only
                        // "J" gives PJ.
                        var tipo = item.Tipo == "J" ? "PJ" : "PF";
                        // The slash shows only when both city and state are filled.
                        var cidadeUf = string.IsNullOrWhiteSpace(item.Uf)
                            ? item.Cidade
                            : string.IsNullOrWhiteSpace(item.Cidade) ? item.Uf : $"{item.Cidade}/{item.Uf}";

                        // Cidade "Campinas" with Uf "SP" gives "Campinas/SP". A blank Uf gives
                        // Cidade alone, even when Cidade is blank too. A blank Cidade with Uf "SP"
                        // gives "SP".
                        table.Cell().Text(item.Codigo).FontSize(9);
                        table.Cell().Text(item.Nome).FontSize(9);
                        table.Cell().Text(item.CpfCnpj).FontSize(9);
                        table.Cell().Text(tipo).FontSize(9);
                        table.Cell().Text(item.Telefone).FontSize(9);
                        table.Cell().Text(cidadeUf).FontSize(9);
                        table.Cell().Text(item.Email).FontSize(9);
                    }
                });

                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The time is local, and "/" and ":" follow the current culture's
                        // separators. Page 2 of 5 reads "Página 2 - 5".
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
