/*
 * Contract for settling payables. It finds open installments, settles a list of them on one date
 * into a cash or bank account, loads a title for editing, and deletes a settlement by id.
 */
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Enuns;

namespace Horizon.Application.Interfaces.Repositories.ContasPagar
{
    public interface IBaixaTituloPagarRepository
    {
        Task<List<ParcelaTituloPagar>> BuscarParcelasAbertasAsync(int? credorId, int? documentoId, int? titularidadeId, string? numeroTitulo, DateTime? dataInicio, DateTime? dataFim, TipoForma? formaPagamento = null, bool somenteSemForma = false);
        Task EfetuarBaixaAsync(List<int> parcelasIds, TipoBaixaPagar tipoBaixa, DateTime dataBaixa, int? contaCaixaId, int? contaBancoId, string observacao);
        Task<TituloPagar?> ObterTituloParaEdicaoAsync(int tituloPagarId);
        Task ExcluirBaixaAsync(int baixaId);
    }
}
