/*
 * Immutable record bundling bank account fields for a save request; NumeroConta is its only
 * non-nullable string.
 */
namespace Horizon.Application.DTOs.Essenciais;

public sealed record SalvarContaBancoCommand(
    int Id,
    string? Agencia,
    string? NomeAgencia,
    string NumeroConta,
    bool Ativo,
    int BancoId,
    int TitularidadeId,
    decimal SaldoInicial,
    decimal SaldoAtual,
    DateTime? DataInicializacao
);
