/*
 * Immutable command records that carry the fields for saving three kinds of entries; being sealed
 * positional records, they compare by value and expose their parameters as init-only properties.
 */
namespace Horizon.Application.DTOs.Essenciais;

#region Commands
public sealed record SalvarCredorCommand(
    int Id, 
    string Codigo, 
    string Tipo,
    string Nome, 
    string CpfCnpj, 
    string RgInscricaoEstadual, 
    string Email, 
    string Telefone, 
    string Celular, 
    string Cep, 
    string Logradouro, 
    string Numero, 
    string Complemento, 
    string Bairro, 
    string Cidade, 
    string Uf, 
    bool Ativo, 
    string Observacoes, 
    string NomeFantasia);

/// <summary>
/// PaiId is the only nullable field in these records, so a plan entry can be saved without a PaiId
/// value.
/// </summary>
public sealed record SalvarPlanoFinanceiroCommand(
    int Id, 
    string Codigo, 
    string Descricao, 
    int Nivel, 
    string Tipo, 
    bool Analitica, 
    bool Ativo, 
    int? PaiId);

public sealed record SalvarDocumentoCommand(
    int Id, 
    string Codigo, 
    string Nome, 
    bool Ativo);

#endregion
