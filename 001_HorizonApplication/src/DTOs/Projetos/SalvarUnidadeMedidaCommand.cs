/*
 * Unit of measure record: id, code, description and active flag.
 */
namespace Horizon.Application.DTOs.Projetos;

public sealed record SalvarUnidadeMedidaCommand(
    int Id,
    string Codigo,
    string Descricao,
    bool Ativo
);
