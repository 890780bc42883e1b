/*
 * Validates and stores increase and discount entries against a payable installment, and also lists
 * them by installment and deletes them by id. SalvarEvolucaoAsync rounds the command's amounts to
 * two decimals, rejects invalid combinations, builds the entity, runs its Validar and only then
 * hands it to the repository. Any failed check throws InvalidOperationException before anything is
 * saved.
 */
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Application.Interfaces.Repositories.ContasPagar;
using Horizon.Application.DTOs.ContasPagar;

namespace Horizon.Application.Services.ContasPagar;

public class AcrescimoDescontoPagarService
{
    private readonly IAcrescimoDescontoPagarRepository _repository;

    public AcrescimoDescontoPagarService(IAcrescimoDescontoPagarRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<AcrescimoDescontoParcelaPagar>> ObterEvolucoesPorParcelaAsync(int parcelaId)
    {
        return await _repository.ObterEvolucoesPorParcelaAsync(parcelaId);
    }

    public async Task SalvarEvolucaoAsync(SalvarAcrescimoDescontoCommand comando)
    {
        // Valores arredondados em centavos antes das validações
        var novoAcrescimoLimpo = Math.Round(comando.ValorAcrescimo, 2);
        var novoDescontoLimpo = Math.Round(comando.ValorDesconto, 2);

        // Rounding happens before these checks, so a tiny input such as 0.004 becomes 0. If the
        // other amount is also zero, it then fails the both-zero check instead of being saved as a
        // sub-cent amount.
        if (novoAcrescimoLimpo < 0 || novoDescontoLimpo < 0)
        {
            throw new InvalidOperationException("Os valores não podem ser negativos.");
        }

        if (novoAcrescimoLimpo == 0 && novoDescontoLimpo == 0)
        {
            throw new InvalidOperationException("Informe um valor de acréscimo ou de desconto.");
        }

        if (novoAcrescimoLimpo > 0 && !comando.PlanoFinanceiroAcrescimoId.HasValue)
        {
            throw new InvalidOperationException("Informe o plano financeiro do acréscimo.");
        }

        if (novoDescontoLimpo > 0 && !comando.PlanoFinanceiroDescontoId.HasValue)
        {
            throw new InvalidOperationException("Informe o plano financeiro do desconto.");
        }

        // A plan id is kept only when its amount is positive, so a plan sent with a zero amount is
        // stored as null.
        var evolucao = new AcrescimoDescontoParcelaPagar
        {
            Id = comando.Id,
            ParcelaTituloPagarId = comando.ParcelaTituloPagarId,
            DataRegistro = comando.DataRegistro,
            ValorAcrescimo = novoAcrescimoLimpo,
            PlanoFinanceiroAcrescimoId = novoAcrescimoLimpo > 0 ? comando.PlanoFinanceiroAcrescimoId : null,
            ValorDesconto = novoDescontoLimpo,
            PlanoFinanceiroDescontoId = novoDescontoLimpo > 0 ? comando.PlanoFinanceiroDescontoId : null,
            ValorLiquidoAtual = comando.ValorLiquidoAtual
        };

        // The entity's own checks run after the service checks and before persistence.
        evolucao.Validar();

        await _repository.SalvarEvolucaoAsync(evolucao);
    }

    public async Task ExcluirEvolucaoAsync(int id)
    {
        await _repository.ExcluirEvolucaoAsync(id);
    }
}
