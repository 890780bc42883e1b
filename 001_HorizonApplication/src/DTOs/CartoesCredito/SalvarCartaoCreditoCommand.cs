namespace Horizon.Application.DTOs.CartoesCredito;
/// <summary>
/// Positional record, so value equality compares all thirteen members; DataInicializacao is
/// declared nullable, so a card may be saved without it.
/// </summary>
public sealed record SalvarCartaoCreditoCommand(
    int Id,
    string ApelidoCartao,
    string BandeiraCartao,
    string NumeroCartao,
    bool Ativo,
    int BancoId,
    int TitularidadeId,
    int ContaCorrenteId,
    string Observacoes,
    decimal SaldoInicial,
    decimal SaldoAtual,
    DateTime? DataInicializacao,
    decimal Limite
);
