/*
 * Immutable, value-compared record holding its own Id, two linked ids and a decimal
 * ValorAssociado.
 */
namespace Horizon.Application.DTOs.Projetos;

public sealed record SalvarAssociacaoTarefaParcelaReceberCommand(
    int Id,
    int TarefaProjetoId,
    int ParcelaTituloReceberId,
    decimal ValorAssociado);
