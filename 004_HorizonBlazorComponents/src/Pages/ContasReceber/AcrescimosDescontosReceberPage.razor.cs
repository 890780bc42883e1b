/*
 * Lets a user find receivable installments through filters, open one, and record or delete
 * additions and discounts against it. On start it loads the lookup lists once and runs a first
 * query with an empty filter. ConsultarAsync fills Parcelas from the repository, then narrows the
 * rows in memory by cost center and document number. Opening a row loads that installment's
 * entries from AcrescimoDescontoReceberService and switches visaoAtual to Cadastro; each save or
 * delete reloads the entries, so the totals recompute. One lookup modal serves both views:
 * AbrirPesquisa picks the list, and ReceberSelecaoModal sends the chosen item to filtro or
 * novaEvolucao.
 */
using Horizon.Application.Interfaces.Repositories.ContasReceber;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasReceber
{
    [Route("/acrescimos-descontos-Receber")]
    public partial class AcrescimosDescontosReceberPage
    {
        /// <summary>
        /// Blazor sets these injected services before OnInitializedAsync runs; default! only
        /// silences the nullable warning.
        /// </summary>
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;
        [Inject] private AcrescimoDescontoReceberService Service { get; set; } = default!;
        [Inject] private IConsultaTituloReceberRepository ConsultaRepository { get; set; } = default!;

        /// <summary>
        /// visaoAtual selects the active view and also decides whether ReceberSelecaoModal writes
        /// into the filter or into the new entry.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro }

        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;
        /// <summary>
        /// Used only when loading plans: this type is passed to the plan search, and GrupoPlanos is
        /// then applied as a code prefix, so "1.2" is kept and "2.1" dropped.
        /// </summary>
        private const string TipoPlanoPermitido = "A";
        private const string GrupoPlanos = "1";
        private static readonly System.Globalization.CultureInfo Br = new("pt-BR");

        /// <summary>
        /// Each Id drives the query, and the matching Nome holds the text shown for it;
        /// ReceberSelecaoModal and LimparFiltro always set or clear the two together.
        /// </summary>
        public class FiltroAcrescimo
        {
            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = string.Empty;
            public int? CentroCustoId { get; set; }
            public string NomeCentroCusto { get; set; } = string.Empty;
            public int? ClienteId { get; set; }
            public string NomeCliente { get; set; } = string.Empty;
            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = string.Empty;
            public string NumeroDocumento { get; set; } = string.Empty;
            public string NumeroTitulo { get; set; } = string.Empty;
        }

        /// <summary>
        /// A grid row built by ConsultarAsync. ValorLiquidoAtual is fixed when the query runs, e.g.
        /// 100 + 5 - 3 = 102. ParcelaEntity keeps the entity so AbrirCadastroAsync can open it
        /// without another lookup.
        /// </summary>
        public class ParcelaAcrescimoDto
        {
            public int Id { get; set; }
            public string TituloCodigo { get; set; } = "";
            public int NumeroParcela { get; set; }
            public string ClienteNome { get; set; } = "";
            public DateTime? DataVencimento { get; set; }
            public decimal ValorParcela { get; set; }
            public decimal ValorLiquidoAtual { get; set; }
            public ParcelaTituloReceber ParcelaEntity { get; set; } = default!;
        }

        private FiltroAcrescimo filtro = new();
        private bool carregando;
        private List<ParcelaAcrescimoDto> Parcelas = new();

        private ParcelaTituloReceber? parcelaAtual;
        private List<AcrescimoDescontoParcelaReceber> Evolucoes = new();
        /// <summary>
        /// The entry being edited in the form. It is replaced by a fresh one after a successful
        /// save and whenever an installment is opened or closed.
        /// </summary>
        private AcrescimoDescontoParcelaReceber novaEvolucao = NovaEvolucaoVazia();
        private bool salvando;

        private bool exibirModalPesquisa;
        private enum TipoPesquisa { Titularidade, CentroCusto, Cliente, Documento, PlanoAcrescimo, PlanoDesconto }
        private TipoPesquisa pesquisaAtual = TipoPesquisa.Titularidade;
        private string tituloModalPesquisa = "";
        /// <summary>
        /// This is non-generic so the single modal can list any of the lookup types; GetCodigoItem
        /// and GetDescricaoItem read its items.
        /// </summary>
        private System.Collections.IEnumerable? itensPesquisa;
        private List<Titularidade>? listaTitularidades;
        private List<CentroCusto>? listaCentrosCusto;
        private List<Cliente>? listaClientees;
        private List<Documento>? listaDocumentos;
        /// <summary>
        /// Both plan searches (addition and discount) share this one list.
        /// </summary>
        private List<PlanoFinanceiro> listaPlanos = new();

        private decimal TotalAcrescimos => Evolucoes.Sum(e => e.ValorAcrescimo);
        private decimal TotalDescontos => Evolucoes.Sum(e => e.ValorDesconto);
        /// <summary>
        /// Computed from the loaded entries rather than the grid value, e.g. 200 + (10 + 5) - 8 =
        /// 207. It falls back to a base of 0 when no installment is open.
        /// </summary>
        private decimal LiquidoAtual => (parcelaAtual?.ValorParcela ?? 0m) + TotalAcrescimos - TotalDescontos;

        private static AcrescimoDescontoParcelaReceber NovaEvolucaoVazia() =>
            new AcrescimoDescontoParcelaReceber { DataRegistro = DateTime.Today };

        /// <summary>
        /// Adapter for a nullable date input: clearing the field resets the date to today, so
        /// DataRegistro never ends up empty.
        /// </summary>
        private DateTime? DataRegistroNullable
        {
            get => novaEvolucao.DataRegistro;
            set => novaEvolucao.DataRegistro = value ?? DateTime.Today;
        }

        /// <summary>
        /// The loads run one after another, and the lists stay as loaded here for the rest of the
        /// page's life.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaClientees = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");

            // Only plans returned for TipoPlanoPermitido whose code starts with GrupoPlanos are
            // kept, sorted by code.
            var planos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", TipoPlanoPermitido, "Ativos");
            listaPlanos = planos
                .Where(p => p.Codigo.StartsWith(GrupoPlanos))
                .OrderBy(p => p.Codigo)
                .ToList();

            await ConsultarAsync();
        }

        /// <summary>
        /// If the query throws, Parcelas keeps its previous rows and the error appears in the
        /// snackbar. The finally block clears carregando in every case.
        /// </summary>
        private async Task ConsultarAsync()
        {
            carregando = true;
            try
            {
                // Client, document, titularity and title number are filtered by the repository;
                // the two trailing arguments are passed as null.
                var parcelas = await ConsultaRepository.ConsultarParcelasAsync(
                    filtro.ClienteId,
                    filtro.DocumentoId,
                    filtro.TitularidadeId,
                    filtro.NumeroTitulo, null, null);

                // A row is kept only if its title has a cost-center allocation with the chosen Id,
                // so titles with no allocations drop out whenever this filter is set.
                if (filtro.CentroCustoId.HasValue)
                    parcelas = parcelas
                        .Where(p => p.TituloReceber.RateiosCentrosCusto
                                      .Any(r => r.CentroCustoId == filtro.CentroCustoId.Value))
                        .ToList();

                // A null document number counts as empty. Matching is a case-insensitive
                // substring, so "nf12" matches "NF123".
                if (!string.IsNullOrWhiteSpace(filtro.NumeroDocumento))
                    parcelas = parcelas.Where(p => (p.TituloReceber.NumeroDocumento ?? "")
                        .Contains(filtro.NumeroDocumento, StringComparison.OrdinalIgnoreCase)).ToList();

                Parcelas = parcelas.Select(p => new ParcelaAcrescimoDto
                {
                    Id = p.Id,
                    TituloCodigo = p.TituloReceber.Codigo,
                    NumeroParcela = p.NumeroParcela,
                    ClienteNome = p.TituloReceber.Cliente.Nome,
                    DataVencimento = p.DataVencimento,
                    ValorParcela = p.ValorParcela,
                    ValorLiquidoAtual = p.ValorParcela + p.ValorAcrescimoIncremental - p.ValorDescontoIncremental,
                    ParcelaEntity = p
                }).ToList();
            }
            catch (Exception ex)
            {
                Snackbar.Add("Erro ao consultar parcelas: " + ex.Message, Severity.Error);
            }
            finally
            {
                carregando = false;
            }
        }

        /// <summary>
        /// Replacing the whole object clears both Ids and display names before the query runs
        /// again.
        /// </summary>
        private async Task LimparTodosFiltros()
        {
            filtro = new FiltroAcrescimo();
            await ConsultarAsync();
        }

        /// <summary>
        /// The view switches only after the entries load, so if loading fails the list view stays
        /// in place and the error is reported.
        /// </summary>
        private async Task AbrirCadastroAsync(ParcelaAcrescimoDto dto)
        {
            try
            {
                parcelaAtual = dto.ParcelaEntity;
                novaEvolucao = NovaEvolucaoVazia();
                await CarregarEvolucoesAsync();
                visaoAtual = VisaoAtiva.Cadastro;
            }
            catch (Exception ex)
            {
                Snackbar.Add("Erro ao abrir a parcela: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Clears the per-installment state and runs the query again, so the grid's net values
        /// reflect any entries changed while editing.
        /// </summary>
        private async Task VoltarConsultaAsync()
        {
            visaoAtual = VisaoAtiva.Consulta;
            parcelaAtual = null;
            Evolucoes = new();
            novaEvolucao = NovaEvolucaoVazia();
            await ConsultarAsync();
        }

        /// <summary>
        /// Does nothing when no installment is open.
        /// </summary>
        private async Task CarregarEvolucoesAsync()
        {
            if (parcelaAtual == null) return;
            Evolucoes = await Service.ObterEvolucoesPorParcelaAsync(parcelaAtual.Id);
        }

        /// <summary>
        /// Links the entry to the open installment, saves it, reloads the list, then resets the
        /// form. On failure the form keeps what was typed, so the user can correct it and retry.
        /// </summary>
        private async Task RegistrarAsync()
        {
            if (parcelaAtual == null) return;
            salvando = true;
            try
            {
                novaEvolucao.ParcelaTituloReceberId = parcelaAtual.Id;
                await Service.SalvarEvolucaoAsync(novaEvolucao);
                await CarregarEvolucoesAsync();
                novaEvolucao = NovaEvolucaoVazia();
                Snackbar.Add("Lançamento registrado com sucesso!", Severity.Success);
            }
            catch (InvalidOperationException ioEx)
            {
                Snackbar.Add(ioEx.Message, Severity.Warning);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Erro ao registrar: " + ex.Message, Severity.Error);
            }
            finally
            {
                // Cleared in finally so the save state resets even after an error.
                salvando = false;
            }
        }

        /// <summary>
        /// ShowMessageBoxAsync returns true only for the yes button; null (cancel or close) and
        /// false both stop here.
        /// </summary>
        private async Task RemoverAsync(AcrescimoDescontoParcelaReceber evolucao)
        {
            var confirmado = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                "Excluir este lançamento de acréscimo/desconto? O valor líquido da parcela será recalculado.",
                "Sim, Excluir", null, "Cancelar");
            if (confirmado != true) return;

            try
            {
                // After the delete, the entries are reloaded so the totals and LiquidoAtual
                // reflect the removal.
                await Service.ExcluirEvolucaoAsync(evolucao.Id);
                await CarregarEvolucoesAsync();
                Snackbar.Add("Lançamento excluído.", Severity.Success);
            }
            catch (InvalidOperationException ioEx)
            {
                Snackbar.Add(ioEx.Message, Severity.Warning);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Erro ao excluir: " + ex.Message, Severity.Error);
            }
        }

        /// <summary>
        /// Clears both the Id and the navigation object of the chosen plan. Any filter type is
        /// ignored.
        /// </summary>
        private void LimparPlano(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.PlanoAcrescimo)
            {
                novaEvolucao.PlanoFinanceiroAcrescimoId = null;
                novaEvolucao.PlanoFinanceiroAcrescimo = null;
            }
            else if (tipo == TipoPesquisa.PlanoDesconto)
            {
                novaEvolucao.PlanoFinanceiroDescontoId = null;
                novaEvolucao.PlanoFinanceiroDesconto = null;
            }
        }

        /// <summary>
        /// Points the modal at the list loaded at start; both plan types share listaPlanos and
        /// differ only in the title.
        /// </summary>
        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            pesquisaAtual = tipo;
            if (tipo == TipoPesquisa.Cliente) { itensPesquisa = listaClientees; tituloModalPesquisa = "Clientees"; }
            else if (tipo == TipoPesquisa.Titularidade) { itensPesquisa = listaTitularidades; tituloModalPesquisa = "Titularidades"; }
            else if (tipo == TipoPesquisa.CentroCusto) { itensPesquisa = listaCentrosCusto; tituloModalPesquisa = "Centros de Custo"; }
            else if (tipo == TipoPesquisa.Documento) { itensPesquisa = listaDocumentos; tituloModalPesquisa = "Documentos"; }
            else if (tipo == TipoPesquisa.PlanoAcrescimo) { itensPesquisa = listaPlanos; tituloModalPesquisa = "Plano Financeiro do Acréscimo"; }
            else if (tipo == TipoPesquisa.PlanoDesconto) { itensPesquisa = listaPlanos; tituloModalPesquisa = "Plano Financeiro do Desconto"; }
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa() => exibirModalPesquisa = false;

        /// <summary>
        /// Only the four filter types are handled. This does not run the query again.
        /// </summary>
        private void LimparFiltro(TipoPesquisa tipo)
        {
            if (tipo == TipoPesquisa.Cliente) { filtro.ClienteId = null; filtro.NomeCliente = ""; }
            else if (tipo == TipoPesquisa.Titularidade) { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
            else if (tipo == TipoPesquisa.CentroCusto) { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }
            else if (tipo == TipoPesquisa.Documento) { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }
        }

        /// <summary>
        /// A selection is applied only when both the view and the search type match; otherwise it
        /// is ignored. For example, a PlanoFinanceiro chosen while the Consulta view is active
        /// changes nothing.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            if (visaoAtual == VisaoAtiva.Consulta)
            {
                if (pesquisaAtual == TipoPesquisa.Cliente && selecionado is Cliente cli) { filtro.ClienteId = cli.Id; filtro.NomeCliente = cli.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Titularidade && selecionado is Titularidade tit) { filtro.TitularidadeId = tit.Id; filtro.NomeTitularidade = tit.Nome; }
                else if (pesquisaAtual == TipoPesquisa.CentroCusto && selecionado is CentroCusto ct) { filtro.CentroCustoId = ct.Id; filtro.NomeCentroCusto = ct.Nome; }
                else if (pesquisaAtual == TipoPesquisa.Documento && selecionado is Documento doc) { filtro.DocumentoId = doc.Id; filtro.NomeDocumento = doc.Nome; }
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                if (pesquisaAtual == TipoPesquisa.PlanoAcrescimo && selecionado is PlanoFinanceiro pfa)
                {
                    novaEvolucao.PlanoFinanceiroAcrescimoId = pfa.Id;
                    novaEvolucao.PlanoFinanceiroAcrescimo = pfa;
                }
                else if (pesquisaAtual == TipoPesquisa.PlanoDesconto && selecionado is PlanoFinanceiro pfd)
                {
                    novaEvolucao.PlanoFinanceiroDescontoId = pfd.Id;
                    novaEvolucao.PlanoFinanceiroDesconto = pfd;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for any type not listed here.
        /// </summary>
        private string GetCodigoItem(object obj)
        {
            if (obj is Cliente cli) return cli.Codigo;
            if (obj is Titularidade tit) return tit.Codigo;
            if (obj is CentroCusto ct) return ct.Codigo;
            if (obj is Documento doc) return doc.Codigo;
            if (obj is PlanoFinanceiro pf) return pf.Codigo;
            return "";
        }

        /// <summary>
        /// Plans show their Descricao, while every other lookup type shows Nome; unknown types get
        /// an empty string.
        /// </summary>
        private string GetDescricaoItem(object obj)
        {
            if (obj is Cliente cli) return cli.Nome;
            if (obj is Titularidade tit) return tit.Nome;
            if (obj is CentroCusto ct) return ct.Nome;
            if (obj is Documento doc) return doc.Nome;
            if (obj is PlanoFinanceiro pf) return pf.Descricao;
            return "";
        }
    }
}
