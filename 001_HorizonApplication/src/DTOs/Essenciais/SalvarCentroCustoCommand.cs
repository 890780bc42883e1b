/*
 * Cost centre record: id, code, name, active flag and notes.
 */
namespace Horizon.Application.DTOs.Essenciais;

public sealed record SalvarCentroCustoCommand(
    int Id,
    string Codigo,
    string Nome,
    bool Ativo,
    string Observacoes
);
