/*
 * Manages creditor advance credits: filtered search, saving from a command after domain
 * validation, removal, and consuming a credit into a new payable title. Consuming a credit uses
 * two repositories in sequence. The payable repository first supplies the next title code, then
 * the advance repository records the consumption with that code.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Domain.Entities.ContasPagar;

namespace Horizon.Application.Services.ContasPagar;

public class CredorAdiantadoService
{
    private readonly ICredorAdiantadoRepository _repository;
    private readonly IContasPagarRepository _contasPagarRepository; // Para gerar o código sequencial

    public CredorAdiantadoService(ICredorAdiantadoRepository repository, IContasPagarRepository contasPagarRepository)
    {
        _repository = repository;
        _contasPagarRepository = contasPagarRepository;
    }

    public async Task<List<CredorAdiantado>> BuscarFiltradoAsync(int? credorId, int? titularidadeId)
    {
        return await _repository.BuscarFiltradoAsync(credorId, titularidadeId);
    }

    /// <summary>
    /// Copies the command fields into a new entity, so Validar checks exactly what will be
    /// persisted.
    /// </summary>
    public async Task SalvarAsync(SalvarCredorAdiantadoCommand comando)
    {
        var entidade = new CredorAdiantado
        {
            Id = comando.Id,
            CredorId = comando.CredorId,
            TitularidadeId = comando.TitularidadeId,
            ValorCredito = comando.ValorCredito,
            DataRegistro = comando.DataRegistro,
            Observacao = comando.Observacao
        };

        entidade.Validar(); // Validação de inserção/edição do domínio

        await _repository.SalvarAsync(entidade);
    }

    public async Task RemoverAsync(int id)
    {
        await _repository.RemoverAsync(id);
    }

    public async Task ConsumirCreditoGerandoTituloAsync(ConsumirCreditoAdiantadoCommand comando)
    {
        // 1. Obtém o próximo código sequencial a partir da camada de persistência do Título
        string codigoGerado = await _contasPagarRepository.GerarProximoCodigoAsync();

        // 2. Acopla o código gerado ao comando original a caminho do banco
        var comandoComCodigo = comando with { CodigoTituloGerado = codigoGerado };
        // The with expression yields a copy of the command that carries the code, and the caller's
        // command is left unchanged.
        await _repository.ConsumirCreditoGerandoTituloAsync(comandoComCodigo);
    }
}
