/*
 * Lists, saves and removes transfers between cash and bank accounts. SalvarAsync copies a command
 * into a TransferenciaConta that holds an origin side and a destination side, validates it and
 * passes it to the repository. Listing and removal go straight to the repository. The repository
 * save is reached only after Validar has returned.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Application.Services.CaixasBanco;

public class TransferenciaContaService
{
    private readonly ITransferenciaContaRepository _repository;

    public TransferenciaContaService(ITransferenciaContaRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Both date bounds are optional and are passed on unchanged, nulls included.
    /// </summary>
    public async Task<List<TransferenciaConta>> ObterAsync(DateTime? dataInicio = null, DateTime? dataFim = null)
    {
        return await _repository.ObterAsync(dataInicio, dataFim);
    }

    public async Task SalvarAsync(SalvarTransferenciaCommand command)
    {
        // A missing date becomes today. On both sides a cash or bank account id of zero or less
        // becomes null, so only positive ids are kept. The remaining ids are copied exactly as
        // given.
        var transferencia = new TransferenciaConta
        {
            Id = command.Id,
            DataTransferencia = command.DataTransferencia ?? DateTime.Today,
            Valor = command.Valor,
            Observacao = command.Observacao,
            ContaCaixaOrigemId = command.ContaCaixaOrigemId > 0 ? command.ContaCaixaOrigemId : null,
            ContaBancoOrigemId = command.ContaBancoOrigemId > 0 ? command.ContaBancoOrigemId : null,
            TitularidadeOrigemId = command.TitularidadeOrigemId,
            DocumentoOrigemId = command.DocumentoOrigemId,
            PlanoFinanceiroOrigemId = command.PlanoFinanceiroOrigemId,
            CentroCustoOrigemId = command.CentroCustoOrigemId,
            ContaCaixaDestinoId = command.ContaCaixaDestinoId > 0 ? command.ContaCaixaDestinoId : null,
            ContaBancoDestinoId = command.ContaBancoDestinoId > 0 ? command.ContaBancoDestinoId : null,
            TitularidadeDestinoId = command.TitularidadeDestinoId,
            DocumentoDestinoId = command.DocumentoDestinoId,
            PlanoFinanceiroDestinoId = command.PlanoFinanceiroDestinoId,
            CentroCustoDestinoId = command.CentroCustoDestinoId
        };

        // Validation runs on the fully built entity, so it can compare the origin and destination
        // sides.
        transferencia.Validar();

        await _repository.SalvarAsync(transferencia);
    }

    public async Task RemoverAsync(TransferenciaConta transferencia)
    {
        await _repository.RemoverAsync(transferencia);
    }
}
