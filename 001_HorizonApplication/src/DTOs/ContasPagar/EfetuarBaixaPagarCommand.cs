using Horizon.Domain.Enuns;

namespace Horizon.Application.DTOs.ContasPagar;

/// <summary>Dados de entrada para efetuar a baixa de um ou mais títulos a pagar (liquidação por parcela)</summary>
public sealed record EfetuarBaixaPagarCommand(
    IReadOnlyList<int> ParcelasIds,
    TipoBaixaPagar Tipo,
    DateTime DataBaixa,
    int? ContaCaixaId,
    int? ContaBancoId,
    string? Observacao);
