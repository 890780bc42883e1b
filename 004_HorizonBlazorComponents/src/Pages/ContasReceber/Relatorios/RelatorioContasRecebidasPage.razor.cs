/*
 * Builds the filter form for a report of received receivables, fills each lookup filter through
 * one shared search modal, and exports the matching rows as a PDF or CSV download.
 * OnInitializedAsync loads the lookup lists once. AbrirPesquisa points the modal at one of those
 * lists and records in pesquisaAtual which lookup is open. ReceberSelecaoModal later reads that
 * same field to decide which filter Id and name to set, so a selection must follow the matching
 * AbrirPesquisa call. GerarPdfAsync and GerarCsvAsync send the current filtro to the query
 * service, stop with a warning when nothing matches, and otherwise pass the file bytes as base64
 * to a browser-side downloadFile function.
 */
using Horizon.Domain.Entities.Essenciais;
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.Essenciais;
using Horizon.Application.Services.ContasReceber.Relatorios;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasReceber.Relatorios;

[Authorize(Roles = "ContasReceber.RelatorioContasRecebidas,Administrador")]
[Route("/relatoriocontasrecebidas")]
public partial class RelatorioContasRecebidasPage : ComponentBase
{
    /// <summary>
    /// Used by both export methods to call the browser function that saves the generated file.
    /// </summary>
    [Inject] private IJSRuntime JS { get; set; } = default!;

    public int? TitularidadeContaId { get; set; }

    public string NomeTitularidadeConta { get; set; } = "";

    /// <summary>
    /// The lookup lists are filled once in OnInitializedAsync and not reloaded afterwards, so the
    /// modal always shows the rows loaded when the page started.
    /// </summary>
    private List<Titularidade> listaTitularidades = new();
    private List<CentroCusto> listaCentrosCusto = new();
    private List<Cliente> listaClientees = new();
    private List<Documento> listaDocumentos = new();
    private List<PlanoFinanceiro> listaPlanos = new();
    private string tituloModalPesquisa = "";
    /// <summary>
    /// Set by AbrirPesquisa and read by ReceberSelecaoModal to decide how to cast the chosen item
    /// and which filter fields to write.
    /// </summary>
    private TipoPesquisa pesquisaAtual;
    /// <summary>
    /// Non-generic IEnumerable so one modal can show any of the five entity lists; GetCodigoItem
    /// and GetDescricaoItem recover the columns by runtime type.
    /// </summary>
    private System.Collections.IEnumerable? itensPesquisa;

    /// <summary>
    /// Loads the five lookup lists one after another, awaiting each call before starting the next;
    /// if a call throws, the lists after it keep their initial empty value.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        listaTitularidades = await TitularidadeService.BuscarFiltradoAsync(
        "",
        "",
        "",
        "Ativos",
        "Todos"
        );

        listaClientees = await ClienteService.BuscarFiltradoAsync(
        "",
        "",
        "",
        "Ativos",
        "Todos"
        );

        listaDocumentos = await DocumentoService.BuscarFiltradoAsync(
        "",
        "",
        "Ativos"
        );

        listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync(
        "",
        "",
        "Ativos"
        );

        listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync(
        "",
        "",
        "A",
        "Ativos"
        );


    }

    [Inject] private MudBlazor.ISnackbar Snackbar { get; set; } = default!;


    /// <summary>
    /// Every filter value is nullable and passed through as is, so an unset filter reaches the
    /// query service as null.
    /// </summary>
    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioContasRecebidasAsync(
            filtro.TitularidadeId,
            filtro.CentroCustoId,
            filtro.ClienteId,
            filtro.DocumentoId,
            filtro.DataPagamentoInicio,
            filtro.DataPagamentoFim,
            filtro.ValorMinimo,
            filtro.ValorMaximo,
            filtro.PlanoFinanceiroId,
            filtro.TitularidadeContaId
        );

        // Returns early on an empty result, so no empty file is built or downloaded and the user
        // sees only a warning.
        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", MudBlazor.Severity.Warning);
            return;
        }

        var pdfBytes = ExportService.GerarPdf(dados);
        // The file crosses JS interop as a base64 string, together with the file name and MIME
        // type that downloadFile receives.
        var base64Pdf = Convert.ToBase64String(pdfBytes);
        await JS.InvokeVoidAsync("downloadFile", $"Relatorio_ContasRecebidas.pdf", "application/pdf", base64Pdf);

        Snackbar.Add($"PDF gerado e baixado com sucesso para sua pasta de Downloads.", MudBlazor.Severity.Success);
    }

    /// <summary>
    /// Repeats GerarPdfAsync step for step, with only the exporter, file name and MIME type
    /// changed, so any change to the query arguments has to be made in both methods.
    /// </summary>
    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterRelatorioContasRecebidasAsync(
            filtro.TitularidadeId,
            filtro.CentroCustoId,
            filtro.ClienteId,
            filtro.DocumentoId,
            filtro.DataPagamentoInicio,
            filtro.DataPagamentoFim,
            filtro.ValorMinimo,
            filtro.ValorMaximo,
            filtro.PlanoFinanceiroId,
            filtro.TitularidadeContaId
        );

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", MudBlazor.Severity.Warning);
            return;
        }

        var csvBytes = ExportService.GerarCsv(dados);
        var base64Csv = Convert.ToBase64String(csvBytes);
        await JS.InvokeVoidAsync("downloadFile", $"Relatorio_ContasRecebidas.csv", "text/csv", base64Csv);

        Snackbar.Add($"CSV gerado e baixado com sucesso para sua pasta de Downloads.", MudBlazor.Severity.Success);
    }

    /// <summary>
    /// Titularidade and TitularidadeConta both show listaTitularidades; they differ only in the
    /// title here and in which filter fields ReceberSelecaoModal writes.
    /// </summary>
    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;

        switch (tipo)
        {
            case TipoPesquisa.Titularidade:
                itensPesquisa = listaTitularidades;
                tituloModalPesquisa = "Titularidades";
                break;

            case TipoPesquisa.TitularidadeConta:
                itensPesquisa = listaTitularidades;
                tituloModalPesquisa = "Titularidades (Conta de Pagamento)";
                break;



            case TipoPesquisa.CentroCusto:
                itensPesquisa = listaCentrosCusto;
                tituloModalPesquisa = "Centros de Custo";
                break;

            case TipoPesquisa.Cliente:
                itensPesquisa = listaClientees;
                tituloModalPesquisa = "Clientees";
                break;

            case TipoPesquisa.Documento:
                itensPesquisa = listaDocumentos;
                tituloModalPesquisa = "Documentos";
                break;

            case TipoPesquisa.PlanoFinanceiro:
                itensPesquisa = listaPlanos;
                tituloModalPesquisa = "Planos Financeiros";
                break;


        }

        exibirModalPesquisa = true;
    }

    /// <summary>
    /// Only hides the modal; pesquisaAtual and itensPesquisa keep their values until the next
    /// AbrirPesquisa.
    /// </summary>
    private void FecharModalPesquisa()
    {
        exibirModalPesquisa = false;
    }

    /// <summary>
    /// Casts the chosen object to the type that matches pesquisaAtual, so an item from a different
    /// list than the open lookup throws InvalidCastException. Each case stores the Id used by the
    /// query and the name shown in the form.
    /// </summary>
    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.Titularidade:
                var titularidade = (Horizon.Domain.Entities.Essenciais.Titularidade)selecionado;
                filtro.TitularidadeId = titularidade.Id;
                filtro.NomeTitularidade = titularidade.Nome;
                break;

            case TipoPesquisa.TitularidadeConta:
                var titularidadeConta = (Horizon.Domain.Entities.Essenciais.Titularidade)selecionado;
                filtro.TitularidadeContaId = titularidadeConta.Id;
                filtro.NomeTitularidadeConta = titularidadeConta.Nome;
                break;

            case TipoPesquisa.CentroCusto:
                var ccusto = (Horizon.Domain.Entities.Essenciais.CentroCusto)selecionado;
                filtro.CentroCustoId = ccusto.Id;
                filtro.NomeCentroCusto = ccusto.Nome;
                break;

            case TipoPesquisa.Cliente:
                var cliente = (Horizon.Domain.Entities.Essenciais.Cliente)selecionado;
                filtro.ClienteId = cliente.Id;
                filtro.NomeCliente = cliente.Nome;
                break;

            case TipoPesquisa.Documento:
                var documento = (Horizon.Domain.Entities.Essenciais.Documento)selecionado;
                filtro.DocumentoId = documento.Id;
                filtro.NomeDocumento = documento.Nome;
                break;

            case TipoPesquisa.PlanoFinanceiro:
                var plano = (Horizon.Domain.Entities.Essenciais.PlanoFinanceiro)selecionado;
                filtro.PlanoFinanceiroId = plano.Id;
                // PlanoFinanceiro exposes Descricao where the other entities have Nome, so its
                // display name comes from there, matching GetDescricaoItem.
                filtro.NomePlanoFinanceiro = plano.Descricao;
                break;


        }
    }


    /// <summary>
    /// Picks the code column for a modal row by its runtime type; an unrecognized type yields an
    /// empty string instead of throwing.
    /// </summary>
    private string GetCodigoItem(object obj) => obj switch
    {
        Titularidade t => t.Codigo,
        CentroCusto c => c.Codigo,
        Cliente cl => cl.Codigo,
        Documento d => d.Codigo,
        PlanoFinanceiro p => p.Codigo,
        _ => ""
    };

    /// <summary>
    /// Same type dispatch as GetCodigoItem, but for the description column, which is Descricao for
    /// PlanoFinanceiro and Nome for the others.
    /// </summary>
    private string GetDescricaoItem(object obj) => obj switch
    {
        Titularidade t => t.Nome,
        CentroCusto c => c.Nome,
        Cliente cl => cl.Nome,
        Documento d => d.Nome,
        PlanoFinanceiro p => p.Descricao,
        _ => ""
    };

    /// <summary>
    /// Each Limpar method puts one filter pair back to its state in a new FiltroRelatorio: a null
    /// Id and an empty name.
    /// </summary>
    private void LimparTitularidade()
    {
        filtro.TitularidadeId = null;
        filtro.NomeTitularidade = "";
    }
    private void LimparCentroCusto()
    {
        filtro.CentroCustoId = null;
        filtro.NomeCentroCusto = "";
    }
    private void LimparCliente()
    {
        filtro.ClienteId = null;
        filtro.NomeCliente = "";
    }
    private void LimparDocumento()
    {
        filtro.DocumentoId = null;
        filtro.NomeDocumento = "";
    }
    private void LimparPlano()
    {
        filtro.PlanoFinanceiroId = null;
        filtro.NomePlanoFinanceiro = "";
    }

    private void LimparTitularidadeConta()
    {
        filtro.TitularidadeContaId = null;
        filtro.NomeTitularidadeConta = "";
    }





    /// <summary>
    /// The single mutable filter shared by the modal selection, the Limpar methods and both export
    /// methods, which read it at the moment the user clicks.
    /// </summary>
    private FiltroRelatorio filtro = new FiltroRelatorio();


    // Serviços
    [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;

    [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
    [Inject] private DocumentoService DocumentoService { get; set; } = default!;

    [Inject] private ClienteService ClienteService { get; set; } = default!;

    /// <summary>
    /// Turns the rows returned by RelatorioService into PDF or CSV bytes; it does no querying
    /// itself.
    /// </summary>
    [Inject] private ContasRecebidasRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private ContasRecebidasRelatorioQueryService RelatorioService { get; set; } = default!;

    // Modal para selecionar as entidades
    private bool exibirModalPesquisa;

    /// <summary>
    /// Keeps each Id sent to the report query next to the name shown in the form, so selecting or
    /// clearing a lookup must update both.
    /// </summary>
    private class FiltroRelatorio
    {
        public int? TitularidadeId { get; set; }
        public int? CentroCustoId { get; set; }
        public int? ClienteId { get; set; }
        public int? DocumentoId { get; set; }
        public int? PlanoFinanceiroId { get; set; }
        public DateTime? DataPagamentoInicio { get; set; }
        public DateTime? DataPagamentoFim { get; set; }
        public decimal? ValorMinimo { get; set; }
        public decimal? ValorMaximo { get; set; }
        public int? TitularidadeContaId { get; set; }
        public int? ContaBancoId { get; set; }
        public int? ContaCaixaId { get; set; }

        public string NomeTitularidade { get; set; } = "";
        public string NomeCentroCusto { get; set; } = "";
        public string NomeCliente { get; set; } = "";
        public string NomeDocumento { get; set; } = "";
        public string NomePlanoFinanceiro { get; set; } = "";
        public string NomeTitularidadeConta { get; set; } = "";
        public string NomeContaBanco { get; set; } = "";
        public string NomeContaCaixa { get; set; } = "";
    }

    /// <summary>
    /// Identifies which lookup the shared modal is serving; TitularidadeConta reuses the
    /// Titularidade list but writes to separate filter fields.
    /// </summary>
    private enum TipoPesquisa
    {
        Titularidade,
        CentroCusto,
        Cliente,
        Documento,
        PlanoFinanceiro,
        TitularidadeConta,

        
    }
}
