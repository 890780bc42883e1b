/*
 * Single-field immutable record naming, by BaixaId, the baixa to delete.
 */
namespace Horizon.Application.DTOs.ContasPagar;

public sealed record ExcluirBaixaPagarCommand(int BaixaId);
