/*
 * Contract for settling receivables. It finds open installments, settles a list of them on one
 * date into a cash or bank account, loads a title for editing, and deletes a settlement by id.
 */
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Interfaces.Repositories.ContasReceber
{
    public interface IBaixaTituloReceberRepository
    {
        Task<List<ParcelaTituloReceber>> BuscarParcelasAbertasAsync(int? clienteId, int? documentoId, int? titularidadeId, string? numeroTitulo, DateTime? dataInicio, DateTime? dataFim, TipoForma? formaPagamento = null, bool somenteSemForma = false);
        Task EfetuarBaixaAsync(List<int> parcelasIds, TipoBaixaReceber tipoBaixa, DateTime dataBaixa, int? contaCaixaId, int? contaBancoId, string observacao);
        Task<TituloReceber?> ObterTituloParaEdicaoAsync(int tituloReceberId);
        Task ExcluirBaixaAsync(int baixaId);
    }
}
