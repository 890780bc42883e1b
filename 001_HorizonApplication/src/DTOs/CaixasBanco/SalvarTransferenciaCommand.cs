/*
 * An immutable record describing a transfer of one value with an optional date. It repeats the
 * same six identifiers for the origin side and the destination side: holder, document, financial
 * plan, cost centre, cash account and bank account.
 */
namespace Horizon.Application.DTOs.CaixasBanco;

public sealed record SalvarTransferenciaCommand(
    int Id,
    DateTime? DataTransferencia,
    decimal Valor,
    string Observacao,
    int TitularidadeOrigemId,
    int DocumentoOrigemId,
    int PlanoFinanceiroOrigemId,
    int CentroCustoOrigemId,
    int ContaCaixaOrigemId,
    int ContaBancoOrigemId,
    int TitularidadeDestinoId,
    int DocumentoDestinoId,
    int PlanoFinanceiroDestinoId,
    int CentroCustoDestinoId,
    int ContaCaixaDestinoId,
    int ContaBancoDestinoId);
