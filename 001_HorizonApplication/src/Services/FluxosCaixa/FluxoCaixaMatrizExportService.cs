/*
 * Turns a cash-flow matrix DTO into two exports: a semicolon-separated CSV with one row per detail
 * item, and a landscape A4 PDF table. The PDF has a label column, one column per entry in
 * DatasColunas and a row-total column. Its rows are grouped by titularidade in sorted order, and
 * each group is followed by its subtotal when one exists. A grand-total row ends the table. Both
 * methods only read the DTO, and every PDF row must emit exactly DatasColunas.Count + 2 cells to
 * keep the grid aligned.
 */
using System;
using System.Linq;
using System.Text;
using Horizon.Application.DTOs.Relatorios.FluxosCaixa;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace Horizon.Application.Services.FluxosCaixa;

public class FluxoCaixaMatrizExportService
{
    /// <summary>
    /// The CSV has no quoting, so semicolons inside text fields become commas to keep twelve
    /// columns. Decimals are interpolated with the current culture, so their separators depend on
    /// the thread culture.
    /// </summary>
    public byte[] GerarCsvParaBi(FluxoCaixaMatrizDto matriz)
    {
        var sb = new StringBuilder();
        // The header defines the column order, and every data row below must follow it field by
        // field.
        sb.AppendLine("Titularidade;CredorCliente;DataVencimento;DataEmissao;Documento;NumeroParcela;QuantidadeParcelas;PlanosFinanceiros;ValorBruto;Desconto;Retencao;ValorLiquido");
        
        foreach (var linha in matriz.Linhas)
        {
            // Sanitised once per matrix line and reused for each item row beneath it.
            var titularidade = linha.Titularidade.Replace(";", ",");
            var credor = linha.CredorCliente.Replace(";", ",");
            
            // Uma linha por item de detalhe de cada data de vencimento
            foreach (var (dataVencto, itens) in linha.DetalhesPorData)
            {
                // A line with two due dates holding 3 and 1 items yields 4 CSV rows, each
                // repeating titularidade and credor. A date with an empty item list yields no row.
                foreach(var item in itens)
                {
                    var doc = item.Documento.Replace(";", ",");
                    var plano = item.PlanosFinanceiros.Replace(";", ",");
                    
                    sb.AppendLine($"{titularidade};{credor};{dataVencto:dd/MM/yyyy};{item.DataEmissao:dd/MM/yyyy};{doc};{item.NumeroParcela};{item.QuantidadeParcelas};{plano};{item.ValorBruto};{item.Desconto};{item.Retencao};{item.ValorLiquido}");
                }
            }
        }
        
        // GetBytes emits no byte-order mark, so the output is UTF-8 without a BOM.
        return Encoding.UTF8.GetBytes(sb.ToString());
    }

    public byte[] GerarPdf(FluxoCaixaMatrizDto matriz)
    {
        // Settings.License is static, so this sets the QuestPDF license for the whole process
        // before the document is built.
        QuestPDF.Settings.License = LicenseType.Professional;

        // Distinct titularidade values, sorted with the default string comparer, fix the group
        // order. Lines inside a group keep their order from matriz.Linhas.
        var titularidadesOrdenadas = matriz.Linhas
            .Select(l => l.Titularidade)
            .Distinct()
            .OrderBy(t => t)
            .ToList();

        var document = Document.Create(container =>
        {
            container.Page(page =>
            {
                // A4 em paisagem
                page.Size(PageSizes.A4.Landscape());
                page.Margin(1, Unit.Centimetre);

                page.Header().Column(col =>
                {
                    col.Item().Text("Horizon Desk - Fluxo de Caixa (Matriz)").FontSize(16).SemiBold();
                    col.Item().PaddingTop(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().PaddingBottom(10);
                });

                page.Content().Table(table =>
                {
                    // Colunas dinâmicas: Label (3) + datas (relative)
                    table.ColumnsDefinition(columns =>
                    {
                        // Relative widths split the page by weight. With 5 dates the weights are 3
                        // + 5×1.2 + 1.5 = 10.5, so the label takes 3/10.5 of the width.
                        columns.RelativeColumn(3);
                        foreach (var _ in matriz.DatasColunas)
                            columns.RelativeColumn(1.2f);
                        columns.RelativeColumn(1.5f); // Total Linha
                    });

                    // Cabeçalho
                    table.Header(header =>
                    {
                        // Titularidade + Credor
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium).PaddingBottom(4)
                            .Text("Titularidade / Credor-Cliente").FontSize(8).Bold();

                        // Datas (X-Axis)
                        foreach (var data in matriz.DatasColunas)
                        {
                            // Header dates use a two-digit year, unlike the four-digit year in the
                            // CSV.
                            header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                                .PaddingBottom(4).AlignRight().Text(data.ToString("dd/MM/yy")).FontSize(8).Bold();
                        }
                        
                        // Closes the header row so it has the same cell count as the body rows.
                        header.Cell().BorderBottom(1).BorderColor(Colors.Grey.Medium)
                            .PaddingBottom(4).AlignRight().Text("Total").FontSize(8).Bold();
                    });

                    // Corpo agrupado por Titularidade > Credor
                    foreach (var titularidade in titularidadesOrdenadas)
                    {
                        // Linha de Grupo (Titularidade)
                        table.Cell().Background(Colors.Grey.Lighten3).Padding(2).Text(titularidade).FontSize(8).Bold();
                        
                        // Empty shaded cells fill the date columns so the group row spans the full
                        // width. QuestPDF places cells in sequence, so a missing cell would shift
                        // every later row.
                        foreach (var _ in matriz.DatasColunas)
                            table.Cell().Background(Colors.Grey.Lighten3).Padding(2);
                            
                        // The total cell of the group row is shaded but left blank.
                        table.Cell().Background(Colors.Grey.Lighten3).Padding(2).AlignRight().Text("").FontSize(8).Bold();

                        // Linhas de Credor-Cliente
                        var linhasDaTitularidade = matriz.Linhas.Where(l => l.Titularidade == titularidade).ToList();

                        foreach (var linha in linhasDaTitularidade)
                        {
                            // Leading spaces indent the creditor under its group label.
                            table.Cell().Padding(2).Text("   " + linha.CredorCliente).FontSize(8); // Não negritado

                            foreach (var data in matriz.DatasColunas)
                            {
                                // A date missing from ValoresPorData counts as zero. Zero prints
                                // as a dash, and -150.5 prints as -150.50 in red, with separators
                                // from the current culture.
                                var val = linha.ValoresPorData.TryGetValue(data, out var v) ? v : 0m;
                                var valStr = val != 0 ? val.ToString("N2") : "-";
                                var corStr = val >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                                // Needed because the previous line treats zero as non-negative and
                                // colours it green; this turns it black.
                                if (val == 0) corStr = Colors.Black;
                                
                                table.Cell().Padding(2).AlignRight().Text(valStr).FontSize(8).FontColor(corStr);
                            }
                            
                            // Total da Linha
                            var totalLinhaStr = linha.TotalLinha != 0 ? linha.TotalLinha.ToString("N2") : "-";
                            // Uses the precomputed TotalLinha from the DTO rather than summing the
                            // cells shown.
                            var totalC = linha.TotalLinha >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                            if (linha.TotalLinha == 0) totalC = Colors.Black;
                            
                            table.Cell().Padding(2).AlignRight().Text(totalLinhaStr).FontSize(8).Bold().FontColor(totalC);
                        }

                        // Total Titularidade
                        var totalTitularidade = matriz.TotaisPorTitularidade.FirstOrDefault(t => t.Titularidade == titularidade);
                        // If no subtotal entry matches, the group ends without a subtotal row. If
                        // several match, FirstOrDefault takes the first.
                        if (totalTitularidade != null)
                        {
                             table.Cell().Background(Colors.Grey.Lighten4).Padding(2).Text("   Subtotal").FontSize(8).Bold();
                             foreach (var data in matriz.DatasColunas)
                             {
                                 // Same rules as the creditor rows: missing dates are zero, zero
                                 // is a black dash, and positive and negative values are green and
                                 // red.
                                 var val = totalTitularidade.ValoresPorData.TryGetValue(data, out var v) ? v : 0m;
                                 var valStr = val != 0 ? val.ToString("N2") : "-";
                                 var corStr = val >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                                 if (val == 0) corStr = Colors.Black;
                                 table.Cell().Background(Colors.Grey.Lighten4).Padding(2).AlignRight().Text(valStr).FontSize(8).Bold().FontColor(corStr);
                             }
                             
                             var tLinStr = totalTitularidade.TotalLinha != 0 ? totalTitularidade.TotalLinha.ToString("N2") : "-";
                             var tLC = totalTitularidade.TotalLinha >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                             if (totalTitularidade.TotalLinha == 0) tLC = Colors.Black;
                             table.Cell().Background(Colors.Grey.Lighten4).Padding(2).AlignRight().Text(tLinStr).FontSize(8).Bold().FontColor(tLC);
                        }
                    }

                    // Totalizador Geral
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).Background(Colors.Grey.Lighten2).Padding(2)
                        .Text("Total Geral").FontSize(9).Bold();

                    // Per-date grand totals come from TotalGeralPorData, with missing dates shown
                    // as zero.
                    foreach (var data in matriz.DatasColunas)
                    {
                        var val = matriz.TotalGeralPorData.TryGetValue(data, out var v) ? v : 0m;
                        var valStr = val != 0 ? val.ToString("N2") : "-";
                        var corStr = val >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                        if (val == 0) corStr = Colors.Black;
                        
                        table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).Background(Colors.Grey.Lighten2).Padding(2)
                            .AlignRight().Text(valStr).FontSize(9).Bold().FontColor(corStr);
                    }
                    
                    // TotalGeral is read from the DTO, not derived from the per-date totals above.
                    var totalGStr = matriz.TotalGeral != 0 ? matriz.TotalGeral.ToString("N2") : "-";
                    var totalGC = matriz.TotalGeral >= 0 ? Colors.Green.Darken2 : Colors.Red.Darken2;
                    if (matriz.TotalGeral == 0) totalGC = Colors.Black;
                    
                    table.Cell().BorderTop(1).BorderColor(Colors.Grey.Medium).Background(Colors.Grey.Lighten2).Padding(2)
                        .AlignRight().Text(totalGStr).FontSize(9).Bold().FontColor(totalGC);
                });

                page.Footer().Column(col => {
                    col.Item().PaddingBottom(4).LineHorizontal(1).LineColor(Colors.Grey.Medium);
                    col.Item().AlignCenter().Text(x =>
                    {
                        // The timestamp is the server's local time at generation. QuestPDF fills
                        // in the page number and page count during layout.
                        x.Span($"Gerado em {DateTime.Now:dd/MM/yyyy HH:mm} | Página ").FontSize(9);
                        x.CurrentPageNumber().FontSize(9);
                        x.Span(" - ").FontSize(9);
                        x.TotalPages().FontSize(9);
                    });
                });
            });
        });

        // Returns the finished PDF as an in-memory byte array.
        return document.GeneratePdf();
    }
}
