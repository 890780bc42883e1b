/*
 * Immutable record of the inputs for consuming an advance credit; CodigoTituloGerado is optional
 * and defaults to an empty string.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record ConsumirCreditoAdiantadoCommand(
    int CredorAdiantadoId,
    int CredorDestinoId,
    int DocumentoId,
    string NumeroDocumento,
    DateTime DataEmissao,
    DateTime DataVencimento,
    decimal ValorAbater,
    string Observacoes,
    string CodigoTituloGerado = "");
