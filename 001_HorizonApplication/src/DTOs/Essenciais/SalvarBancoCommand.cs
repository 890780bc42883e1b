/*
 * Bank record to save: id, code, name and active flag.
 */
namespace Horizon.Application.DTOs.Essenciais;

public sealed record SalvarBancoCommand(
    int Id,
    string Codigo,
    string Nome,
    bool Ativo
);
