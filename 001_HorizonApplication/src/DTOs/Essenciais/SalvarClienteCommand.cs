/*
 * Immutable record bundling a client's fields for a save request.
 */
namespace Horizon.Application.DTOs.Essenciais;

/// <summary>
/// Only Tipo and Nome are non-nullable strings; the other text fields accept null.
/// </summary>
public sealed record SalvarClienteCommand(
    int Id,
    string? Codigo,
    string Tipo,
    string Nome,
    string? CpfCnpj,
    string? RgInscricaoEstadual,
    string? Email,
    string? Telefone,
    string? Celular,
    string? Cep,
    string? Logradouro,
    string? Numero,
    string? Complemento,
    string? Bairro,
    string? Cidade,
    string? Uf,
    bool Ativo,
    string? Observacoes,
    string? NomeFantasia
);
