using Horizon.Application.DTOs.CartoesCredito;
using Horizon.Application.Interfaces.Repositories.CartoesCredito;
using Horizon.Domain.Entities.CartoesCredito;

namespace Horizon.Application.Services.CartoesCredito;

/// <summary>
/// Passes calls through to ICartaoCreditoRepository; only saving adds a step.
/// </summary>
public class CartaoCreditoService
{
    private readonly ICartaoCreditoRepository _repository;

    public CartaoCreditoService(ICartaoCreditoRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<CartaoCredito>> ObterAsync()
    {
        return await _repository.ObterAsync();
    }

    /// <summary>
    /// Bank and holder are matched by name; status is "Ativos", "Inativos" or anything else for
    /// both.
    /// </summary>
    public async Task<List<CartaoCredito>> BuscarFiltradoAsync(string? numeroCartao, string? status, string? banco, string? titularidade, string? apelidoCartao)
    {
        return await _repository.BuscarFiltradoAsync(numeroCartao, status, banco, titularidade, apelidoCartao);
    }

    /// <summary>
    /// Validar runs before the repository call, so its ArgumentException stops the save.
    /// </summary>
    public async Task SalvarAsync(SalvarCartaoCreditoCommand comando)
    {
        var entidade = new CartaoCredito
        {
            Id = comando.Id,
            ApelidoCartao = comando.ApelidoCartao,
            BandeiraCartao = comando.BandeiraCartao,
            NumeroCartao = comando.NumeroCartao,
            Ativo = comando.Ativo,
            BancoId = comando.BancoId,
            TitularidadeId = comando.TitularidadeId,
            ContaCorrenteId = comando.ContaCorrenteId,
            Observacoes = comando.Observacoes,
            SaldoInicial = comando.SaldoInicial,
            SaldoAtual = comando.SaldoAtual,
            DataInicializacao = comando.DataInicializacao,
            Limite = comando.Limite
        };

        entidade.Validar();
        await _repository.SalvarAsync(entidade);
    }

    /// <summary>
    /// This does not check PossuiRelacionamentosAsync; callers check it first.
    /// </summary>
    public async Task RemoverAsync(CartaoCredito cartaoCredito)
    {
        await _repository.RemoverAsync(cartaoCredito);
    }

    public async Task<bool> PossuiRelacionamentosAsync(int cartaoCreditoId)
    {
        return await _repository.PossuiRelacionamentosAsync(cartaoCreditoId);
    }
}
