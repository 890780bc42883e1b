/*
 * Lists open receivable installments that match a filter and settles the selected ones in one
 * batch, with a quick-edit modal for the title behind an installment. Startup loads active bank
 * and cash accounts and caches active clients, documents and titularidades; a lookup modal picks
 * from those caches into the filter's ids. PesquisarAsync queries open installments using the
 * filter and resets the selection. ProcessarBaixaAsync turns the selected installments and the
 * settlement form into a command, then resets the form and repeats the search. Saving a quick
 * title edit also repeats the search so the grid reflects the change.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Blazor.Components.Pages.ContasReceber
{
    [Route("/baixatituloreceber")]
    public partial class BaixaTituloReceberPage : ComponentBase
    {
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private ContaCaixaService ContaCaixaService { get; set; } = default!;
        [Inject] private ContaBancoService ContaBancoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;
        [Inject] private ContasReceberService ContasReceberService { get; set; } = default!;
        [Inject] private BaixaTituloReceberService BaixaService { get; set; } = default!;

        /// <summary>
        /// Only the id fields, title number, dates and payment form are sent to the search; the
        /// name fields are never passed to BaixaService.
        /// </summary>
        private FiltroBaixa filtro = new(); 
        private DadosBaixa dadosBaixa = new();

        /// <summary>
        /// Stays null until the first PesquisarAsync and is replaced by each search result.
        /// </summary>
        private List<ParcelaTituloReceber>? parcelas;
        /// <summary>
        /// Cleared on every search, so it never holds items from an earlier result list;
        /// ProcessarBaixaAsync and ValorTotalSelecionado read it.
        /// </summary>
        private HashSet<ParcelaTituloReceber> parcelasSelecionadas = new();
        
        private List<ContaBanco>? listaContasBancos;
        private List<ContaCaixa>? listaContasCaixas;

        // Modais
        private bool exibirModalPesquisa = false;
        private TipoPesquisa pesquisaAtual;
        private string tituloModalPesquisa = "";
        /// <summary>
        /// Non-generic so one modal can show any of the three cached lists; AbrirPesquisa points it
        /// at one of them.
        /// </summary>
        private IEnumerable? itensPesquisa;
        
        /// <summary>
        /// Loaded once in OnInitializedAsync and never refreshed, so records added afterwards do
        /// not appear in the lookup until the page initializes again.
        /// </summary>
        private List<Cliente>? cacheClientees;
        private List<Documento>? cacheDocumentos;
        private List<Titularidade>? cacheTitularidades;

        private bool exibirModalEdicaoTitulo = false;
        private TituloReceber? tituloEmEdicao;
        private DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, CloseButton = true };

        private enum TipoPesquisa { Cliente, Documento, Titularidade }

        /// <summary>
        /// Each call is awaited in sequence, passing "Ativos" as the status filter and empty
        /// strings for the other filter arguments.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaContasBancos = await ContaBancoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
            listaContasCaixas = await ContaCaixaService.BuscarFiltradoAsync("", "", "", "Ativos");

            cacheClientees = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            cacheDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            cacheTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
        }

        private async Task PesquisarAsync()
        {
            TipoForma? formaPagamentoEnum = null;
            // "SemForma" is a special option that asks for installments without a payment form
            // instead of naming a TipoForma.
            bool filtrarSemForma = filtro.FormaPagamento == "SemForma";

            // A value that does not parse leaves formaPagamentoEnum null, so no form filter is
            // applied; "Pix" would parse to TipoForma.Pix.
            if (!filtrarSemForma && Enum.TryParse<TipoForma>(filtro.FormaPagamento, out var forma))
            {
                formaPagamentoEnum = forma;
            }

            parcelas = await BaixaService.BuscarParcelasAbertasAsync(
                filtro.ClienteId,
                filtro.DocumentoId,
                filtro.TitularidadeId,
                filtro.NumeroTitulo,
                filtro.DataInicio,
                filtro.DataFim,
                formaPagamentoEnum,
                filtrarSemForma
            );

            parcelasSelecionadas.Clear();
        }

        private async Task ProcessarBaixaAsync()
        {
            // With nothing selected the method returns without any message.
            if (!parcelasSelecionadas.Any()) return;

            // Only Cancelamento may proceed without an origin account; every other settlement type
            // needs a cash or bank account.
            if (dadosBaixa.TipoBaixa != TipoBaixaReceber.Cancelamento && string.IsNullOrEmpty(dadosBaixa.ContaSelecionadaStr))
            {
                Snackbar.Add($"Para efetuar um {dadosBaixa.TipoBaixa}, selecione a Conta de Origem (Caixa ou Banco).", Severity.Error);
                return;
            }

            int? contaCaixaId = null;
            int? contaBancoId = null;

            if (!string.IsNullOrEmpty(dadosBaixa.ContaSelecionadaStr))
            {
                // The selection string is a prefix and an id, e.g. "B_12" gives contaBancoId 12
                // and "C_3" gives contaCaixaId 3; any other prefix leaves both ids null.
                var partes = dadosBaixa.ContaSelecionadaStr.Split('_');
                if (partes[0] == "B") contaBancoId = int.Parse(partes[1]);
                else if (partes[0] == "C") contaCaixaId = int.Parse(partes[1]);
            }

            try
            {
                // Only the installment ids go into the command, not the installment objects.
                var idsParcelas = parcelasSelecionadas.Select(p => p.Id).ToList();

                var command = new EfetuarBaixaReceberCommand(
                    ParcelasIds: idsParcelas,
                    Tipo: dadosBaixa.TipoBaixa,
                    DataBaixa: dadosBaixa.DataBaixa,
                    ContaCaixaId: contaCaixaId,
                    ContaBancoId: contaBancoId,
                    Observacao: dadosBaixa.Observacao
                );

                await BaixaService.EfetuarBaixaAsync(command);

                Snackbar.Add("Baixa(s) processada(s) com sucesso!", Severity.Success);
                
                // A new DadosBaixa restores the defaults: Recebimento, no account, today's date
                // and an empty observation.
                dadosBaixa = new DadosBaixa();
                parcelasSelecionadas.Clear();
                // Re-runs the search with the unchanged filter, so the grid refreshes with the
                // same criteria and the selection is cleared again.
                await PesquisarAsync();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Erro ao processar baixa: {ex.Message}", Severity.Error);
            }
        }

        private async Task AbrirModalEdicaoTituloAsync(int tituloReceberId)
        {
            tituloEmEdicao = await BaixaService.ObterTituloParaEdicaoAsync(tituloReceberId);
            // The modal opens only when the service returned a title.
            exibirModalEdicaoTitulo = tituloEmEdicao != null;
        }

        private void FecharModalEdicaoTitulo()
        {
            exibirModalEdicaoTitulo = false;
        }

        private async Task SalvarEdicaoTituloRapida()
        {
            if (tituloEmEdicao != null)
            {
                try
                {
                    // The title object held by the page is saved together with its installments.
                    await ContasReceberService.SalvarComParcelasAsync(tituloEmEdicao);
                    // The modal closes only after a successful save; on an exception it stays open
                    // with the user's edits.
                    FecharModalEdicaoTitulo();
                    
                    Snackbar.Add("Título atualizado com sucesso!", Severity.Success);
                    await PesquisarAsync(); // Recarrega as parcelas na tela
                }
                catch (System.InvalidOperationException ex)
                {
                    // InvalidOperationException messages are shown as-is with warning severity;
                    // any other exception gets an error prefix.
                    Snackbar.Add(ex.Message, Severity.Warning);
                }
                catch (Exception ex)
                {
                    Snackbar.Add($"Erro ao salvar o título: {ex.Message}", Severity.Error);
                }
            }
        }

        // Métodos de Modal de Pesquisa
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // Remembers the lookup type so ReceberSelecaoModal knows which filter fields to fill.
            pesquisaAtual = tipo;
            if (tipo == TipoPesquisa.Cliente) { itensPesquisa = cacheClientees; tituloModalPesquisa = "Filtrar Cliente"; }
            else if (tipo == TipoPesquisa.Documento) { itensPesquisa = cacheDocumentos; tituloModalPesquisa = "Filtrar Documento"; }
            else if (tipo == TipoPesquisa.Titularidade) { itensPesquisa = cacheTitularidades; tituloModalPesquisa = "Filtrar Titularidade"; }
            exibirModalPesquisa = true;
        }

        private void LimparFiltro(TipoPesquisa tipo)
        {
            // Clears both the id and the displayed name so the next search no longer filters on
            // that entity.
            if (tipo == TipoPesquisa.Cliente) { filtro.ClienteId = null; filtro.NomeCliente = ""; }
            else if (tipo == TipoPesquisa.Documento) { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }
            else if (tipo == TipoPesquisa.Titularidade) { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        }

        private void ReceberSelecaoModal(object selecionado)
        {
            // Each branch checks both the current lookup type and the runtime type of the item; an
            // item that matches neither leaves the filter unchanged.
            if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente cli) { filtro.ClienteId = cli.Id; filtro.NomeCliente = cli.Nome; }
            else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc) { filtro.DocumentoId = doc.Id; filtro.NomeDocumento = doc.Nome; }
            else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade tit) { filtro.TitularidadeId = tit.Id; filtro.NomeTitularidade = tit.Nome; }
        }

        private void FecharModalPesquisa() { exibirModalPesquisa = false; }
        
        /// <summary>
        /// Returns an empty string for any object that is not a Cliente, Titularidade or Documento;
        /// GetDescricaoItem follows the same rule.
        /// </summary>
        private string GetCodigoItem(object obj) => obj is Cliente c ? c.Codigo : obj is Titularidade t ? t.Codigo : obj is Documento d ? d.Codigo : "";
        private string GetDescricaoItem(object obj) => obj is Cliente c ? c.Nome : obj is Titularidade t ? t.Nome : obj is Documento d ? d.Nome : "";

        /// <summary>
        /// Only Pix gets a custom label; every other value uses its enum name.
        /// </summary>
        private static string Rotulo(TipoForma tipo) => tipo switch { TipoForma.Pix => "PIX", _ => tipo.ToString() };
        /// <summary>
        /// Recomputed on each read from the current selection, e.g. installments of 100.00 and
        /// 50.50 give 150.50.
        /// </summary>
        private decimal ValorTotalSelecionado => parcelasSelecionadas.Sum(p => p.ValorLiquidoAtual);

        private static readonly CultureInfo Br = new("pt-BR");

        public class FiltroBaixa
        {
            public string NomeCliente { get; set; } = string.Empty;
            public string NomeDocumento { get; set; } = string.Empty;
            public string NomeTitularidade { get; set; } = string.Empty;

            public int? ClienteId { get; set; }
            public int? DocumentoId { get; set; }
            public int? TitularidadeId { get; set; }

            public string NumeroTitulo { get; set; } = string.Empty;
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
            /// <summary>
            /// Besides TipoForma names, PesquisarAsync treats "SemForma" specially; "Todas" is the
            /// starting value.
            /// </summary>
            public string FormaPagamento { get; set; } = "Todas";
        }

        public class DadosBaixa
        {
            public TipoBaixaReceber TipoBaixa { get; set; } = TipoBaixaReceber.Recebimento;
            /// <summary>
            /// Holds "B_" or "C_" followed by the account id, as parsed in ProcessarBaixaAsync.
            /// </summary>
            public string ContaSelecionadaStr { get; set; } = string.Empty; 

            public DateTime? DataBaixaNullable { get; set; } = DateTime.Today;
            /// <summary>
            /// Falls back to today's date when the nullable date has been cleared, so the command
            /// always carries a date.
            /// </summary>
            public DateTime DataBaixa => DataBaixaNullable.GetValueOrDefault(DateTime.Today);

            public string Observacao { get; set; } = string.Empty;
        }
    }
}
