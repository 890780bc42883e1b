/*
 * Blazor page that lets a user drill down from projects to a project's analytical tasks, and then
 * to the payable and receivable installments linked to the chosen task. visaoAtual decides which
 * of the three levels is shown. Picking a project fills listaTarefas, picking a task loads both
 * association lists, and VoltarNivel steps back one level. A search dialog, opened for one kind of
 * installment, maps search results into ParcelaDTO rows and saves a link for the amount the user
 * confirms, then reloads both lists.
 */
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Application.DTOs.Projetos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.Projetos
{
    [Authorize(Roles = "Projetos.AssociacaoFinanceira,Administrador")]
    [Route("/associacaofinanceira")]
    public partial class AssociacaoFinanceiraPage : ComponentBase
    {
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private AssociacaoFinanceiraService AssociacaoService { get; set; } = null!;
        [Inject] private TarefaProjetoService TarefaService { get; set; } = null!;
        [Inject] private ProjetoService ProjetoService { get; set; } = null!;

        /// <summary>
        /// The three drill-down levels in order; VoltarNivel moves Associacao to Tarefas to
        /// Projetos and does nothing at Projetos.
        /// </summary>
        private enum Visao { Projetos, Tarefas, Associacao }
        private Visao visaoAtual = Visao.Projetos;

        private List<Projeto>? listaProjetos;
        private Projeto? projetoSelecionado;

        private List<TarefaProjeto>? listaTarefas;
        private TarefaProjeto? tarefaSelecionada;

        private List<AssociacaoTarefaParcelaPagar>? listaPagar;
        private List<AssociacaoTarefaParcelaReceber>? listaReceber;

        /// <summary>
        /// These totals are recomputed on every read from the loaded lists and give 0 while a list
        /// is still null.
        /// </summary>
        private decimal TotalDespesa => listaPagar?.Sum(p => p.ValorAssociado) ?? 0;
        private decimal TotalReceita => listaReceber?.Sum(r => r.ValorAssociado) ?? 0;
        /// <summary>
        /// Task budget minus linked expenses; for example, ValorTotal 1000 with linked payables of
        /// 300 and 200 gives 500.
        /// </summary>
        private decimal SaldoOrcamento => (tarefaSelecionada?.ValorTotal ?? 0) - TotalDespesa;
        private decimal LucroFinanceiro => TotalReceita - TotalDespesa;

        // Estado do Modal de Busca/Associação
        private bool exibirModalBusca = false;
        /// <summary>
        /// Decides which search method and which save command the dialog uses.
        /// </summary>
        private enum TipoBusca { Pagar, Receber }
        private TipoBusca tipoBuscaAtual;
        
        private string termoBuscaModal = "";
        private List<ParcelaDTO>? resultadosBuscaModal;
        /// <summary>
        /// Set by IniciarVinculo; ConfirmarVinculoAsync dereferences it with the null-forgiving
        /// operator, so a row must be chosen before confirming.
        /// </summary>
        private ParcelaDTO? parcelaEmVinculo;
        private decimal valorSendoAssociado = 0;

        private DialogOptions dialogOptions = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };

        /// <summary>
        /// One flat row shape for both payable and receivable installments, so the same dialog can
        /// list either; Id is the installment id sent in the save command.
        /// </summary>
        public class ParcelaDTO
        {
            public int Id { get; set; }
            public string CodigoTitulo { get; set; } = string.Empty;
            public string NomePessoa { get; set; } = string.Empty;
            public int NumeroParcela { get; set; }
            public decimal ValorParcela { get; set; }
        }

        protected override async Task OnInitializedAsync()
        {
            // Passes two empty strings and "Ativos" as the filters.
            listaProjetos = await ProjetoService.BuscarFiltradoAsync("", "", "Ativos");
        }

        private void SelecionarProjeto(Projeto proj)
        {
            projetoSelecionado = proj;
            // Uses the project's already loaded Tarefas, keeping only Tipo "Analítica" and sorting
            // by Mascara; a null collection becomes an empty list.
            listaTarefas = proj.Tarefas?.Where(t => t.Tipo == "Analítica").OrderBy(t => t.Mascara).ToList() ?? new List<TarefaProjeto>();

            if (!listaTarefas.Any())
            {
                // Not awaited, because the method is async void, so the view switches to Tarefas
                // only when the fetch finishes.
                CarregarTarefasAnaliticas(proj.Id);
            }
            else
            {
                visaoAtual = Visao.Tarefas;
            }
        }

        /// <summary>
        /// Being async void, any exception would not reach the caller, so it is caught and shown
        /// here; StateHasChanged is needed because the fetch completes outside the triggering
        /// event's render.
        /// </summary>
        private async void CarregarTarefasAnaliticas(int projetoId)
        {
            try
            {
                var tarefas = await TarefaService.ObterPorProjetoAsync(projetoId);
                // Drops the result if the user picked another project or went back meanwhile, so
                // stale tasks never replace the current selection.
                if (projetoSelecionado?.Id != projetoId) return;
                listaTarefas = tarefas.Where(t => t.Tipo == "Analítica").ToList();
                visaoAtual = Visao.Tarefas;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Erro: {ex.Message}", Severity.Error);
            }
        }

        private async Task SelecionarTarefaAsync(TarefaProjeto tar)
        {
            tarefaSelecionada = tar;
            // Both lists are loaded before switching the view, so the association view renders
            // with this task's data and totals.
            await AtualizarListasAssociacoesAsync();
            visaoAtual = Visao.Associacao;
        }

        private async Task AtualizarListasAssociacoesAsync()
        {
            if (tarefaSelecionada == null) return;
            listaPagar = await AssociacaoService.ObterAssociacoesPagarPorTarefaAsync(tarefaSelecionada.Id);
            listaReceber = await AssociacaoService.ObterAssociacoesReceberPorTarefaAsync(tarefaSelecionada.Id);
        }

        /// <summary>
        /// Only clears the selection of the level being left; previously loaded lists stay until
        /// the next load overwrites them.
        /// </summary>
        private void VoltarNivel()
        {
            if (visaoAtual == Visao.Associacao)
            {
                tarefaSelecionada = null;
                visaoAtual = Visao.Tarefas;
            }
            else if (visaoAtual == Visao.Tarefas)
            {
                projetoSelecionado = null;
                visaoAtual = Visao.Projetos;
            }
        }

        private async Task RemoverPagarAsync(int id)
        {
            // Both lists are reloaded so the totals update; exceptions are not caught here, and
            // the success message appears only if both calls succeed.
            await AssociacaoService.RemoverAssociacaoPagarAsync(id);
            await AtualizarListasAssociacoesAsync();
            Snackbar.Add("Despesa desvinculada com sucesso.", Severity.Success);
        }

        private async Task RemoverReceberAsync(int id)
        {
            await AssociacaoService.RemoverAssociacaoReceberAsync(id);
            await AtualizarListasAssociacoesAsync();
            Snackbar.Add("Receita desvinculada com sucesso.", Severity.Success);
        }

        private void AbrirModalBusca(TipoBusca tipo)
        {
            // Clears the previous search, results and chosen row so the dialog opens empty.
            tipoBuscaAtual = tipo;
            termoBuscaModal = "";
            resultadosBuscaModal = null;
            parcelaEmVinculo = null;
            exibirModalBusca = true;
        }

        private async Task PesquisarParcelasModalAsync()
        {
            if (tipoBuscaAtual == TipoBusca.Pagar)
            {
                // Payable rows take the creditor's name and receivable rows the client's; a
                // missing title or person gives empty strings.
                var res = await AssociacaoService.BuscarParcelasPagarParaVinculoAsync(termoBuscaModal);
                resultadosBuscaModal = res.Select(p => new ParcelaDTO {
                    Id = p.Id,
                    CodigoTitulo = p.TituloPagar?.Codigo ?? string.Empty,
                    NomePessoa = p.TituloPagar?.Credor?.Nome ?? string.Empty,
                    NumeroParcela = p.NumeroParcela,
                    ValorParcela = p.ValorParcela
                }).ToList();
            }
            else
            {
                var res = await AssociacaoService.BuscarParcelasReceberParaVinculoAsync(termoBuscaModal);
                resultadosBuscaModal = res.Select(p => new ParcelaDTO {
                    Id = p.Id,
                    CodigoTitulo = p.TituloReceber?.Codigo ?? string.Empty,
                    NomePessoa = p.TituloReceber?.Cliente?.Nome ?? string.Empty,
                    NumeroParcela = p.NumeroParcela,
                    ValorParcela = p.ValorParcela
                }).ToList();
            }
        }

        private void IniciarVinculo(ParcelaDTO parcela)
        {
            parcelaEmVinculo = parcela;
            // The amount starts at the full installment value, e.g. 1000 for a 1000 installment;
            // confirmation saves whatever valorSendoAssociado holds at that time.
            valorSendoAssociado = parcela.ValorParcela;
        }

        private async Task ConfirmarVinculoAsync()
        {
            // Zero or negative amounts are rejected before any service call, and the dialog stays
            // open.
            if (valorSendoAssociado <= 0)
            {
                Snackbar.Add("O valor a associar deve ser maior que zero.", Severity.Error);
                return;
            }

            try
            {
                if (tipoBuscaAtual == TipoBusca.Pagar && tarefaSelecionada != null)
                {
                    var cmd = new SalvarAssociacaoTarefaParcelaPagarCommand(0, tarefaSelecionada.Id, parcelaEmVinculo!.Id, valorSendoAssociado);
                    await AssociacaoService.AssociarParcelaPagarAsync(cmd);
                }
                else if (tarefaSelecionada != null)
                {
                    var cmd = new SalvarAssociacaoTarefaParcelaReceberCommand(0, tarefaSelecionada.Id, parcelaEmVinculo!.Id, valorSendoAssociado);
                    await AssociacaoService.AssociarParcelaReceberAsync(cmd);
                }

                await AtualizarListasAssociacoesAsync();
                // The dialog closes only after the save and the reload succeed; on an exception it
                // stays open and shows the error.
                exibirModalBusca = false;
                Snackbar.Add("Vínculo financeiro salvo com sucesso!", Severity.Success);
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Erro: {ex.Message}", Severity.Error);
            }
        }
    }
}
