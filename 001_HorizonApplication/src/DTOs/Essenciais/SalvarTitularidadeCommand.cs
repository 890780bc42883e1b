/*
 * Positional record of eight values, where each text field is a non-nullable string and Ativo is a
 * bool.
 */
namespace Horizon.Application.DTOs.Essenciais;

public sealed record SalvarTitularidadeCommand(
    int Id,
    string Codigo,
    string Nome,
    string CpfCnpj,
    string Tipo,
    string Email,
    bool Ativo,
    string Observacoes);
