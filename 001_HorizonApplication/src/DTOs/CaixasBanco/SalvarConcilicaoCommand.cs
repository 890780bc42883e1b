/*
 * An immutable positional record carrying the data for saving a reconciliation entry. Both dates
 * are nullable, and amounts and the accumulated balance are decimals.
 */
namespace Horizon.Application.DTOs.CaixasBanco;

public sealed record SalvarConcilicaoCommand(
    int Id,
    int OrigemId,
    DateTime? DataMovimentacao,
    DateTime? DataConciliacao,
    int ContaBancoId,
    int ContaCaixaId,
    decimal Valor,
    string Numero,
    string Descricao,
    string CredorClienteNome,
    decimal SaldoAcumuladoNaConciliacao);
