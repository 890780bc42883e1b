using Horizon.Application.DTOs.Planejamentos;

namespace Horizon.Application.Interfaces.Repositories.Projetos
{
    /// <summary>
    /// Returns the whole daily history, because the contract takes no date range to limit it.
    /// </summary>
    public interface IAnaliseDesempenhoRepository
    {
        /// <summary>
        /// Executa a extração de dados da Linha de Base e do Realizado 
        /// e consolida o histórico diário de CPI e SPI para o planejamento.
        /// </summary>
        Task<List<ResultadoDiarioEVM>> GerarAnaliseDiariaAsync(int planejamentoId);
    }
}
