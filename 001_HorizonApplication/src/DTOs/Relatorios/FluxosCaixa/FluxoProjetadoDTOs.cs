namespace Horizon.Application.DTOs.Relatorios.FluxosCaixa;

public class FiltroFluxoCaixaDto
{
    /// <summary>
    /// Every filter is nullable, and the two due-date bounds are separate, so either bound may be
    /// given alone.
    /// </summary>
    public int? TitularidadeId { get; set; }
    public int? ClienteId { get; set; }
    public int? CredorId { get; set; }
    public int? CentroCustoId { get; set; }
    public int? DocumentoId { get; set; }
    public DateTime? DataVencimentoInicio { get; set; }
    public DateTime? DataVencimentoFim { get; set; }
}

public class FluxoCaixaGraficosDto
{
    public List<GraficoSerieDto> Mensal { get; set; } = new();
    public List<GraficoSerieDto> PorPlanoFinanceiro { get; set; } = new();
    public List<GraficoSerieDto> PorCentroCusto { get; set; } = new();
    public List<GraficoSerieDto> PorCredor { get; set; } = new();
    public List<GraficoSerieDto> PorCliente { get; set; } = new();
}

public class GraficoSerieDto
{
    public string Descricao { get; set; } = string.Empty;
    public decimal Valor { get; set; }
}

/// <summary>
/// Projected cash flow pivot. DatasColunas fixes the column order, while the dictionaries are keyed
/// by date, so a date with no key has no value. TotalGeral is summed on each read and is 0 when
/// empty.
/// </summary>
public class FluxoCaixaMatrizDto
{
    // 1. As colunas da tabela (Datas da esquerda para a direita)
    public List<DateTime> DatasColunas { get; set; } = new();

    // 2. As linhas da tabela
    public List<FluxoCaixaPivotRowDto> Linhas { get; set; } = new();

    /// <summary>
    /// One total row per Titularidade, keyed by date like the pivot rows.
    /// </summary>
    public List<FluxoCaixaTotalTitularidadeDto> TotaisPorTitularidade { get; set; } = new();

    // 3. O Grand Total na base da tabela (A soma do Footer)
    // Usamos um Dictionary para bater a Data com o Valor ignorando a ordem
    public Dictionary<DateTime, decimal> TotalGeralPorData { get; set; } = new();

    // Propriedade calculada (Equivalente ao Grand Total Óbvio)
    public decimal TotalGeral => TotalGeralPorData.Values.Sum();
}

public class FluxoCaixaTotalTitularidadeDto
{
    public string Titularidade { get; set; } = string.Empty;
    public Dictionary<DateTime, decimal> ValoresPorData { get; set; } = new();
    
    /// <summary>
    /// Sum over every date in the row; e.g. 100 on one date and 250 on another gives 350.
    /// </summary>
    public decimal TotalLinha => ValoresPorData.Values.Sum(); 
}

public class FluxoCaixaPivotRowDto
{
    public string Titularidade { get; set; } = string.Empty;
    public string CredorCliente { get; set; } = string.Empty;

    // A "Célula do Excel". 
    // Chave: A Data (ex: 15/10/2023) | Valor: Valores
    public Dictionary<DateTime, decimal> ValoresPorData { get; set; } = new();

    /// <summary>
    /// Entries behind each cell, keyed by date like ValoresPorData; nothing here keeps the two
    /// dictionaries in step.
    /// </summary>
    public Dictionary<DateTime, List<FluxoCaixaDetalheDto>> DetalhesPorData { get; set; } = new();

    // Total da Linha: Soma de todas as datas para esta pessoa
    public decimal TotalLinha => ValoresPorData.Values.Sum();
}

public class FluxoCaixaDetalheDto
{
    public string Documento { get; set; } = string.Empty;
    public string NumeroParcela { get; set; } = string.Empty;
    public int QuantidadeParcelas { get; set; }
    public decimal ValorBruto { get; set; }
    public decimal Desconto { get; set; }
    public decimal Retencao { get; set; }
    public decimal ValorLiquido { get; set; }
    public DateTime DataEmissao { get; set; }
    public string PlanosFinanceiros { get; set; } = string.Empty;
}
