/*
 * Immutable record bundling cash account fields for a save request; only DataInicializacao may be
 * null.
 */
namespace Horizon.Application.DTOs.Essenciais;

public sealed record SalvarContaCaixaCommand(
    int Id,
    string NumeroConta,
    string NomeConta,
    bool Ativo,
    int TitularidadeId,
    decimal SaldoInicial,
    decimal SaldoAtual,
    DateTime? DataInicializacao
);
