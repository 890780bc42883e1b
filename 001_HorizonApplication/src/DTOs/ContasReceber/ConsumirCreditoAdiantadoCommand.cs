/*
 * Immutable positional record holding two client ids, a document's id, number and dates, an amount
 * to deduct, and notes.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record ConsumirCreditoAdiantadoCommand(
    int ClienteAdiantadoId,
    int ClienteDestinoId,
    int DocumentoId,
    string NumeroDocumento,
    System.DateTime DataEmissao,
    System.DateTime DataVencimento,
    decimal ValorAbater,
    string Observacoes,
    string CodigoTituloGerado = "");
