namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>Dados para criar ou atualizar um título a pagar</summary>
public sealed record SalvarTituloPagarCommand(
    int Id,
    string Codigo,
    int CredorId,
    int TitularidadeId,
    int DocumentoId,
    string? NumeroDocumento,
    DateTime? DataEmissao,
    DateTime? DataPrimeiroVencimento,
    decimal ValorBruto,
    int NumeroParcelas,
    decimal ValorDescontos,
    decimal ValorRetencoes,
    decimal ValorLiquido,
    bool Ativo,
    string? Observacoes,
    List<SalvarParcelaTituloPagarCommand> Parcelas,
    List<SalvarRateioPlanoPagarCommand> RateiosPlanos,
    List<SalvarRetencaoTituloPagarCommand> Retencoes,
    List<SalvarRateioCentroCustoPagarCommand> RateiosCentrosCusto);
