/*
 * Contract that answers one balance-query filter with a result of per-account rows.
 */
using Horizon.Application.DTOs.CaixasBanco;
using System.Threading.Tasks;

namespace Horizon.Application.Interfaces.Repositories.CaixasBanco
{
    public interface IConsultaSaldosRepository
    {
        Task<ResultadoConsultaSaldosDto> ObterSaldosAsync(FiltroConsultaSaldosDto filtro);
    }
}
