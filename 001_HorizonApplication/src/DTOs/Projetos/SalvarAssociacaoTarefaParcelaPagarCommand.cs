/*
 * Immutable, value-compared record holding its own Id, two linked ids and a decimal
 * ValorAssociado.
 */
namespace Horizon.Application.DTOs.Projetos;

public sealed record SalvarAssociacaoTarefaParcelaPagarCommand(
    int Id,
    int TarefaProjetoId,
    int ParcelaTituloPagarId,
    decimal ValorAssociado);
