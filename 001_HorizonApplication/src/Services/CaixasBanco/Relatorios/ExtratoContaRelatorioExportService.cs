/*
 * Turns a list of account statement rows into a semicolon-separated CSV or an A4 landscape PDF,
 * both returned as byte arrays. Each method walks the rows in order. Rows flagged IsSaldoRow are
 * balance lines showing only the note, amount and balance, while the other rows fill all nine
 * columns. Amounts are written as an explicit sign followed by the absolute value, and the PDF
 * colors non-negative values green and negative ones red. Each output ends with the generation
 * time and the optional account number and name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Domain.Enuns;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.CaixasBanco.Relatorios;

public class ExtratoContaRelatorioExportService
{
    /// <summary>
    /// Builds the text line by line and encodes it as UTF-8. An empty list still yields the header,
    /// a blank line and the footer line.
    /// </summary>
    public byte[] GerarCsv(List<RelatorioExtratoContaDto> dados, string? numeroConta = null, string? nomeConta = null)
    {
        var sb = new StringBuilder();

        // Header
        sb.AppendLine("Data;Data da Conciliacao;Centro de Custo;Credor / Cliente;Documento;Nº Documento;Observacoes;Valor;Saldo");

        foreach (var d in dados)
        {
            if (d.IsSaldoRow)
            {
                // Zero counts as positive. F2 follows the current culture, so under a
                // comma-decimal culture -1234.5 becomes "- 1234,50".
                string valStr = d.Valor >= 0 ? $"+ {d.Valor:F2}" : $"- {Math.Abs(d.Valor):F2}";
                string saldoStr = d.Saldo >= 0 ? $"+ {d.Saldo:F2}" : $"- {Math.Abs(d.Saldo):F2}";
                // The first six columns stay empty and the note lands under Observacoes, which
                // keeps the nine-column layout of the header.
                sb.AppendLine($";;;;;;{d.Observacao};{valStr};{saldoStr}");
            }
            else
            {
                string dataCons = "-";
                // A missing date and DateTime.MinValue both print as "-", so an unset default date
                // never shows as 01/01/0001.
                if (d.DataConciliacao.HasValue && Convert.ToDateTime(d.DataConciliacao) != DateTime.MinValue)
                {
                    dataCons = Convert.ToDateTime(d.DataConciliacao).ToString("dd/MM/yyyy");
                }

                string dataStr = d.Data.ToString("dd/MM/yyyy");
                string valorStrRaw = d.Valor >= 0 ? $"+ {d.Valor:F2}" : $"- {Math.Abs(d.Valor):F2}";
                string saldoStrRaw = d.Saldo >= 0 ? $"+ {d.Saldo:F2}" : $"- {Math.Abs(d.Saldo):F2}";

                // Semicolons and line breaks in the free-text fields would split the record, so they
                // become commas and spaces.
                string credor = d.CredorCliente.Replace("\r", " ").Replace("\n", " ").Replace(";", ",");
                string obs = d.Observacao.Replace("\r", " ").Replace("\n", " ").Replace(";", ",");
                // Field order must match the header line, or values end up under the wrong column
                // names.
                sb.AppendLine($"{dataStr};{dataCons};{d.CentroCusto};{credor};{d.Documento};{d.NumeroDocumento};{obs};{valorStrRaw};{saldoStrRaw}");
            }
        }

        sb.AppendLine();
        // The footer line follows a blank line. A null account number or name interpolates as
        // empty text, leaving only the label.
        sb.AppendLine($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm};;;;;Conta: {numeroConta};;Nome: {nomeConta}");

        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(List<RelatorioExtratoContaDto> dados, string? numeroConta = null, string? nomeConta = null)
    {
        // QuestPDF requires a license type to be set before a document is generated; this
        // assignment is process-wide.
        QuestPDF.Settings.License = LicenseType.Community;

        var document = QuestPDF.Fluent.Document.Create(container =>
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4.Landscape()); // paisagem com colunas amplas
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Relatório de Extrato de Contas").SemiBold().FontSize(16f);
                    col.Item().PaddingTop(4f).LineHorizontal(1f).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10f);
                });

                page.Content().Table(table =>
                {
                    // The relative widths sum to 20, so Observacoes gets 4/20 of the usable width.
                    // Cells are placed left to right, so the header and every row must add exactly
                    // nine cells or later cells shift into the wrong columns.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(2); // Data
                        columns.RelativeColumn(2); // Conciliacao
                        columns.RelativeColumn(3); // C. Custo
                        columns.RelativeColumn(3); // Credor / Cliente
                        columns.RelativeColumn(1); // Doc
                        columns.RelativeColumn(1); // Numero Doc
                        columns.RelativeColumn(4); // Observacoes
                        columns.RelativeColumn(2); // Valor
                        columns.RelativeColumn(2); // Saldo
                    });

                    // QuestPDF repeats a table header on each page the table spans.
                    table.Header(header =>
                    {
                        header.Cell().Text("Data").Bold().FontSize(9f);
                        header.Cell().Text("Conciliação").Bold().FontSize(9f);
                        header.Cell().Text("C. Custo").Bold().FontSize(9f);
                        header.Cell().Text("Credor/Cliente").Bold().FontSize(9f);
                        header.Cell().Text("Doc.").Bold().FontSize(9f);
                        header.Cell().Text("Nº Doc.").Bold().FontSize(9f);
                        header.Cell().Text("Observações").Bold().FontSize(9f);
                        header.Cell().AlignRight().Text("Valor").Bold().FontSize(9f);
                        header.Cell().AlignRight().Text("Saldo").Bold().FontSize(9f);
                    });

                    foreach (var d in dados)
                    {
                        if (d.IsSaldoRow)
                        {
                            // Six empty cells push the note into the Observações column, since
                            // cells fill the row in sequence.
                            table.Cell().Text("");
                            table.Cell().Text("");
                            table.Cell().Text("");
                            table.Cell().Text("");
                            table.Cell().Text("");
                            table.Cell().Text("");
                            table.Cell().Text(d.Observacao).Bold().FontSize(8f);

                            // C2 adds the current culture's currency symbol and separators. The
                            // sign is prefixed by hand to the absolute value, so -50 prints as "-
                            // " followed by the formatted 50.
                            string valStr = d.Valor >= 0 ? $"+ {d.Valor:C2}" : $"- {Math.Abs(d.Valor):C2}";
                            string saldoStr = d.Saldo >= 0 ? $"+ {d.Saldo:C2}" : $"- {Math.Abs(d.Saldo):C2}";

                            table.Cell().AlignRight().Text(valStr).Bold().FontSize(8f).FontColor(d.Valor >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2);
                            table.Cell().AlignRight().Text(saldoStr).Bold().FontSize(8f).FontColor(d.Saldo >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2);
                        }
                        else
                        {
                            string dataCons = "-";
                            // Same rule as the CSV: no date and DateTime.MinValue both show "-".
                            if (d.DataConciliacao.HasValue && Convert.ToDateTime(d.DataConciliacao) != DateTime.MinValue)
                            {
                                dataCons = Convert.ToDateTime(d.DataConciliacao).ToString("dd/MM/yyyy");
                            }

                            string dataStr = d.Data.ToString("dd/MM/yyyy");
                            string valorStrRaw = d.Valor >= 0 ? $"+ {d.Valor:C2}" : $"- {Math.Abs(d.Valor):C2}";
                            string saldoStrRaw = d.Saldo >= 0 ? $"+ {d.Saldo:C2}" : $"- {Math.Abs(d.Saldo):C2}";

                            table.Cell().Text(dataStr).FontSize(8f);
                            table.Cell().Text(dataCons).FontSize(8f);
                            table.Cell().Text(d.CentroCusto).FontSize(8f);
                            // Text goes into table cells here, so no semicolon or line-break
                            // replacement is needed as it is in the CSV.
                            table.Cell().Text(d.CredorCliente).FontSize(8f);
                            table.Cell().Text(d.Documento).FontSize(8f);
                            table.Cell().Text(d.NumeroDocumento).FontSize(8f);
                            table.Cell().Text(d.Observacao).FontSize(8f);

                            table.Cell().AlignRight().Text(valorStrRaw).FontSize(8f).FontColor(d.Valor >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2);
                            table.Cell().AlignRight().Text(saldoStrRaw).FontSize(8f).FontColor(d.Saldo >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2);
                        }
                    }
                });

                // QuestPDF fills in the current page number and the total page count while
                // rendering. The account part is added only when the number or the name is
                // non-blank, whereas the CSV always writes both labels.
                page.Footer().Column(col =>
                {
                    col.Item().PaddingBottom(4f).LineHorizontal(1f).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9f);
                        x.CurrentPageNumber().FontSize(9f);
                        x.Span(" - ").FontSize(9f);
                        x.TotalPages().FontSize(9f);
                        if (!string.IsNullOrWhiteSpace(numeroConta) || !string.IsNullOrWhiteSpace(nomeConta))
                        {
                            x.Span($" | Conta: {numeroConta} | Nome: {nomeConta}").FontSize(9f);
                        }
                    });
                });
            });
        });

        // Renders the whole document in memory and returns the finished PDF bytes.
        return document.GeneratePdf();
    }
}
