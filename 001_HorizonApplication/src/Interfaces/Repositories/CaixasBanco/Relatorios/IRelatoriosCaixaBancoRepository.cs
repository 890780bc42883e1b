/*
 * Query contracts for two cash and bank reports, each returning flat report rows. The statement
 * takes optional dates and a reconciled-only switch. The cash book requires start and end dates
 * and adds document and cost center filters.
 */
using Horizon.Application.DTOs.CaixasBanco;
using System;
using System.Collections.Generic;

namespace Horizon.Application.Interfaces.Repositories.CaixasBanco.Relatorios
{
    public interface IExtratoContaRelatorioQueryRepository
    {
        Task<List<RelatorioExtratoContaDto>> ObterExtratoAsync(int? titularidadeId, int? contaBancoId, int? contaCaixaId, DateTime? dataInicio, DateTime? dataFim, bool apenasConciliados);
    }

    public interface ILivroCaixaRelatorioQueryRepository
    {
        Task<List<RelatorioLivroCaixaDto>> ObterRelatorioLivroCaixaAsync(int? titularidadeId, int? contaBancoId, int? contaCaixaId, int? documentoId, int? centroCustoId, DateTime dataInicio, DateTime dataFim);
    }
}
