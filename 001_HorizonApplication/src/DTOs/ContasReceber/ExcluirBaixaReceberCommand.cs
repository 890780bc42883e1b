/*
 * Single-field positional record identifying one baixa by BaixaId; like all records here, it
 * compares by value.
 */
namespace Horizon.Application.DTOs.ContasReceber;

public sealed record ExcluirBaixaReceberCommand(int BaixaId);
