/*
 * Builds a MovimentacaoFinanceira entity from a save command, attaches its plan and cost-center
 * allocations, validates them and hands the entity to the repository. Queries and removal go
 * straight to the repository. In SalvarAsync the allocations are validated before the movement
 * itself, and the repository is awaited only after every Validar call has returned.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Interfaces.Repositories.CaixasBanco;
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Application.Services.CaixasBanco;

public class MovimentacaoFinanceiraService
{
    private readonly IMovimentacaoFinanceiraRepository _repository;

    public MovimentacaoFinanceiraService(IMovimentacaoFinanceiraRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Every filter is optional, and each value, null included, reaches the repository as is; the
    /// repository decides how an absent filter is treated.
    /// </summary>
    public async Task<List<MovimentacaoFinanceira>> ObterAsync(
        DateTime? dataInicio = null,
        DateTime? dataFim = null,
        int? documentoId = null,
        string? numeroDocumento = null,
        string? tipoMovimentacao = null,
        decimal? valorMinimo = null,
        decimal? valorMaximo = null)
    {
        return await _repository.ObterAsync(
            dataInicio, dataFim, documentoId, numeroDocumento, tipoMovimentacao, valorMinimo, valorMaximo);
    }

    public async Task SalvarAsync(SalvarMovimentacaoFinanceiraCommand command)
    {
        // A blank document number becomes "S/N" and a missing date becomes today. An account id of
        // zero or less becomes null, so only a positive id links a cash or bank account.
        var mov = new MovimentacaoFinanceira
        {
            Id = command.Id,
            TitularidadeId = command.TitularidadeId,
            DocumentoId = command.DocumentoId,
            NumeroDocumento = string.IsNullOrWhiteSpace(command.NumeroDocumento) ? "S/N" : command.NumeroDocumento!,
            DataMovimentacao = command.DataMovimentacao ?? DateTime.Today,
            TipoMovimentacao = command.TipoMovimentacao,
            ValorTotal = command.ValorTotal,
            ContaCaixaId = command.ContaCaixaId > 0 ? command.ContaCaixaId : null,
            ContaBancoId = command.ContaBancoId > 0 ? command.ContaBancoId : null,
            Observacao = command.Observacoes
        };

        // A null or empty allocation list leaves RateiosPlanos untouched on the new entity.
        if (command.RateiosPlanos != null && command.RateiosPlanos.Any())
        {
            // Each allocation is tied to the movement both through MovimentacaoFinanceiraId and
            // through the navigation reference.
            mov.RateiosPlanos = command.RateiosPlanos.Select(r => new RateioPlanoMovimentacao
            {
                Id = r.Id,
                MovimentacaoFinanceiraId = mov.Id,
                MovimentacaoFinanceira = mov,
                PlanoFinanceiroId = r.PlanoFinanceiroId,
                Percentual = r.Percentual,
                Valor = r.Valor
            }).ToList();

            foreach (var plano in mov.RateiosPlanos)
                plano.Validar();
        }

        // Cost-center allocations follow the same build-then-validate pattern as the plan
        // allocations.
        if (command.RateiosCentrosCusto != null && command.RateiosCentrosCusto.Any())
        {
            mov.RateiosCentrosCusto = command.RateiosCentrosCusto.Select(r => new RateioCentroCustoMovimentacao
            {
                Id = r.Id,
                MovimentacaoFinanceiraId = mov.Id,
                MovimentacaoFinanceira = mov,
                CentroCustoId = r.CentroCustoId,
                Percentual = r.Percentual,
                Valor = r.Valor
            }).ToList();

            foreach (var cc in mov.RateiosCentrosCusto)
                cc.Validar();
        }

        // The movement is validated after both allocation lists are attached, so its own check
        // sees them.
        mov.Validar();

        await _repository.SalvarAsync(mov);
    }

    public async Task RemoverAsync(MovimentacaoFinanceira mov)
    {
        await _repository.RemoverAsync(mov);
    }
}
