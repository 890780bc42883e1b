/*
 * Renders, entirely through RenderTreeBuilder calls, a filter form for a report of received-title
 * write-offs, and offers the filtered data for download as PDF or CSV. OnInitializedAsync loads
 * the lookup lists once. Each read-only lookup field opens one shared search modal. The modal's
 * list and title come from AbrirPesquisa, which records the lookup in pesquisaAtual so that
 * ReceberSelecaoModal can write the chosen item's Id and display name into filtro. Both export
 * handlers send the same filtro values to the query service and warn when no rows come back.
 * Otherwise they hand the generated bytes, as base64, to a JavaScript downloadFile function.
 */
using System.Collections;
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.Services.ContasReceber.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Horizon.Blazor.Components.Pages.Essenciais;

namespace Horizon.Blazor.Components.Pages.ContasReceber.Relatorios
{
    /// <summary>
    /// A user in either listed role may open the page, because a comma-separated Roles value is
    /// satisfied by any one of them.
    /// </summary>
    [Authorize(Roles = "ContasReceber.RelatorioBaixasContasRecebidas,Administrador")]
    [Route("/relatoriobaixacontasrecebidas")]
    public class RelatorioBaixaContasRecebidasPage : ComponentBase
    {
        /// <summary>
        /// Raw SVG path markup passed to MudBlazor as an icon string. It shows on a lookup field
        /// while that field is empty and gives way to the Clear icon once a value is chosen.
        /// </summary>
        private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// Used only to call the JavaScript downloadFile function from the two export handlers.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
        [Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
        [Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
        [Inject] private DocumentoService DocumentoService { get; set; } = default!;
        [Inject] private ClienteService ClienteService { get; set; } = default!;

        /// <summary>
        /// RelatorioService fetches the report rows, and ExportService turns those rows into PDF or
        /// CSV bytes.
        /// </summary>
        [Inject] private BaixasTitulosReceberRelatorioExportService ExportService { get; set; } = default!;
        [Inject] private BaixasTitulosReceberRelatorioQueryService RelatorioService { get; set; } = default!;

        /// <summary>
        /// Holds the Ids sent to the query alongside the names shown in the lookup fields.
        /// ReceberSelecaoModal and the Limpar methods always set or reset each Id and its name
        /// together.
        /// </summary>
        private FiltroRelatorio filtro = new();

        /// <summary>
        /// Filled once in OnInitializedAsync. listaTitularidades feeds both the Titularidade and
        /// the TitularidadeConta lookups.
        /// </summary>
        private List<Titularidade> listaTitularidades = new();
        private List<CentroCusto> listaCentrosCusto = new();
        private List<Cliente> listaClientes = new();
        private List<Documento> listaDocumentos = new();
        private List<PlanoFinanceiro> listaPlanos = new();

        /// <summary>
        /// Modal state. itensPesquisa stays null until the first AbrirPesquisa call, and
        /// pesquisaAtual decides which filter pair a selection fills.
        /// </summary>
        private bool exibirModalPesquisa;
        private string tituloModalPesquisa = "";
        private TipoPesquisa pesquisaAtual;
        private IEnumerable itensPesquisa;

        /// <summary>
        /// Sequence numbers are literal constants so the renderer can match frames between renders.
        /// The modal component is always in the tree, and only its Exibindo parameter decides
        /// whether it shows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Relatório de Títulos Recebidos (Baixas)")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Class", "pa-4");
            builder.AddComponentParameter(8, "Elevation", 3);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderizarConteudoFiltros);
            builder.CloseComponent();

            builder.OpenComponent<ModalPesquisaGenerica>(10);
            builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
            builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
            builder.AddComponentParameter(13, "Itens", itensPesquisa);
            builder.AddComponentParameter(14, "GetCodigo", new Func<object, string>(GetCodigoItem));
            builder.AddComponentParameter(15, "GetDescricao", new Func<object, string>(GetDescricaoItem));
            // The callback is created with this as receiver, so the page re-renders after a
            // selection and the lookup field shows the new name and the Clear icon.
            builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
            // Only sets exibirModalPesquisa to false. Any selection already stored in filtro is
            // kept.
            builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
            builder.CloseComponent();
        }

        /// <summary>
        /// Filter title, the grid of fields and the two export buttons. The MouseEventArgs of each
        /// click is not used by its handler.
        /// </summary>
        private void RenderizarConteudoFiltros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Filtros")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderizarCamposFiltro);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mt-4 d-flex gap-2");

            builder.OpenComponent<MudButton>(8);
            builder.AddComponentParameter(9, "Variant", Variant.Filled);
            builder.AddComponentParameter(10, "Color", Color.Error);
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar PDF")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(13);
            builder.AddComponentParameter(14, "Variant", Variant.Filled);
            builder.AddComponentParameter(15, "Color", Color.Success);
            builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Gerar CSV")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderizarCamposFiltro(RenderTreeBuilder builder)
        {
            // Column widths give rows of 4+4+4 and then 3+3+3+3 (the fourth 3 is the Tipo de Baixa
            // select below), making two full 12-column rows on medium screens, followed by the
            // 2-wide date and value fields.
            builder.AddContent(0, ItemGrade(4, CampoPesquisa(filtro.NomeTitularidade, "Titularidade", TipoPesquisa.Titularidade, LimparTitularidade)));
            builder.AddContent(1, ItemGrade(4, CampoPesquisa(filtro.NomeTitularidadeConta, "Titular Conta Recebimento", TipoPesquisa.TitularidadeConta, LimparTitularidadeConta)));
            builder.AddContent(2, ItemGrade(4, CampoPesquisa(filtro.NomeCliente, "Cliente", TipoPesquisa.Cliente, LimparCliente)));
            builder.AddContent(3, ItemGrade(3, CampoPesquisa(filtro.NomeCentroCusto, "Centro de Custo", TipoPesquisa.CentroCusto, LimparCentroCusto)));
            builder.AddContent(4, ItemGrade(3, CampoPesquisa(filtro.NomePlanoFinanceiro, "Plano Financeiro", TipoPesquisa.PlanoFinanceiro, LimparPlano)));
            builder.AddContent(5, ItemGrade(3, CampoPesquisa(filtro.NomeDocumento, "Documento", TipoPesquisa.Documento, LimparDocumento)));

            builder.AddContent(6, ItemGrade(3, b =>
            {
                b.OpenComponent<MudSelect<string>>(0);
                b.AddComponentParameter(1, "Label", "Tipo de Baixa");
                b.AddComponentParameter(2, "Variant", Variant.Outlined);
                b.AddComponentParameter(3, "Value", filtro.TipoBaixa);
                // Writes the selection straight into filtro. Because Value is read back from
                // filtro on the next render, the select then shows the new option.
                b.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => { filtro.TipoBaixa = valor; }));
                b.AddComponentParameter(5, "ChildContent", (RenderFragment)(itens =>
                {
                    // Each option's text is also its value and is passed unchanged as TipoBaixa to
                    // the query service.
                    itens.AddContent(0, OpcaoTipoBaixa("Todos"));
                    itens.AddContent(1, OpcaoTipoBaixa("Recebimento"));
                    itens.AddContent(2, OpcaoTipoBaixa("Adiantamento"));
                    itens.AddContent(3, OpcaoTipoBaixa("Cancelamento"));
                }));
                b.CloseComponent();
            }));

            // Dates and amounts are nullable, and a field left empty passes null for that argument
            // to ObterRelatorioBaixasAsync.
            builder.AddContent(7, ItemGrade(2, CampoData("Recebimento Inicial", filtro.DataPagamentoInicio, valor => { filtro.DataPagamentoInicio = valor; })));
            builder.AddContent(8, ItemGrade(2, CampoData("Recebimento Final", filtro.DataPagamentoFim, valor => { filtro.DataPagamentoFim = valor; })));
            builder.AddContent(9, ItemGrade(2, CampoValor("Valor Mínimo", filtro.ValorMinimo, valor => { filtro.ValorMinimo = valor; })));
            builder.AddContent(10, ItemGrade(2, CampoValor("Valor Máximo", filtro.ValorMaximo, valor => { filtro.ValorMaximo = valor; })));
        }

        /// <summary>
        /// Full width on extra-small screens (xs 12) and md of 12 columns on medium screens. For
        /// example, md 4 fits three fields on a row.
        /// </summary>
        private static RenderFragment ItemGrade(int md, RenderFragment conteudo) => b =>
        {
            b.OpenComponent<MudItem>(0);
            b.AddComponentParameter(1, "xs", 12);
            b.AddComponentParameter(2, "md", md);
            b.AddComponentParameter(3, "ChildContent", conteudo);
            b.CloseComponent();
        };

        /// <summary>
        /// The field is read-only, so its value only changes through the modal or through clearing.
        /// </summary>
        private RenderFragment CampoPesquisa(string valor, string rotulo, TipoPesquisa tipo, Action limpar) => b =>
        {
            b.OpenComponent<MudTextField<string>>(0);
            b.AddComponentParameter(1, "Value", valor);
            b.AddComponentParameter(2, "Label", rotulo);
            b.AddComponentParameter(3, "Variant", Variant.Outlined);
            b.AddComponentParameter(4, "ReadOnly", true);
            b.AddComponentParameter(5, "Adornment", Adornment.End);
            b.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? IconePesquisa : Icons.Material.Filled.Clear);
            b.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // valor is captured when the fragment is rendered. An empty field opens the search
                // for tipo, and a filled one runs limpar. After a selection the page re-renders,
                // so the next click on the same field clears it.
                if (string.IsNullOrEmpty(valor))
                    AbrirPesquisa(tipo);
                else
                    limpar();
            }));
            b.AddComponentParameter(8, "Clearable", true);
            // The built-in clear button calls the same limpar action as the adornment, so both
            // reset the Id and the name.
            b.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
            b.CloseComponent();
        };

        /// <summary>
        /// Builds one select option whose value and visible text are the same string.
        /// </summary>
        private static RenderFragment OpcaoTipoBaixa(string valor) => b =>
        {
            b.OpenComponent<MudSelectItem<string>>(0);
            b.AddComponentParameter(1, "Value", valor);
            b.AddComponentParameter(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, valor)));
            b.CloseComponent();
        };

        /// <summary>
        /// The Action&lt;DateTime?&gt; setter is wrapped as the DateChanged callback, so picking a
        /// date writes into filtro and re-renders the page.
        /// </summary>
        private RenderFragment CampoData(string rotulo, DateTime? valor, Action<DateTime?> alterar) => b =>
        {
            b.OpenComponent<MudDatePicker>(0);
            b.AddComponentParameter(1, "Label", rotulo);
            b.AddComponentParameter(2, "Variant", Variant.Outlined);
            b.AddComponentParameter(3, "Date", valor);
            b.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, alterar));
            b.CloseComponent();
        };

        /// <summary>
        /// Same pattern as CampoData, for nullable decimal amounts.
        /// </summary>
        private RenderFragment CampoValor(string rotulo, decimal? valor, Action<decimal?> alterar) => b =>
        {
            b.OpenComponent<MudNumericField<decimal?>>(0);
            b.AddComponentParameter(1, "Label", rotulo);
            b.AddComponentParameter(2, "Variant", Variant.Outlined);
            b.AddComponentParameter(3, "Value", valor);
            b.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, alterar));
            b.CloseComponent();
        };

        /// <summary>
        /// The five loads run one after another. If one throws, the lists after it keep their empty
        /// initial value and their lookups open with no items. The literal arguments are passed as
        /// they are to each service's BuscarFiltradoAsync.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaClientes = await ClienteService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
            listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
            listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
            listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
        }

        private async Task GerarPdfAsync()
        {
            // Positional arguments must follow the service's parameter order. GerarCsvAsync
            // repeats the same call, so a change to the filters has to be made in both places.
            var dados = await RelatorioService.ObterRelatorioBaixasAsync(
                filtro.TitularidadeId, filtro.CentroCustoId, filtro.ClienteId, filtro.DocumentoId,
                filtro.DataPagamentoInicio, filtro.DataPagamentoFim,
                filtro.ValorMinimo, filtro.ValorMaximo,
                filtro.PlanoFinanceiroId, filtro.TitularidadeContaId, filtro.TipoBaixa);

            // With no rows, only a warning is shown, and no file is generated or downloaded.
            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            // Converted to base64 so the bytes can go through JS interop as a string, together
            // with a file name and a MIME type.
            byte[] pdfBytes = ExportService.GerarPdf(dados);
            string base64 = Convert.ToBase64String(pdfBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_TitulosRecebidos_Baixas.pdf", "application/pdf", base64);
            Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        /// <summary>
        /// Mirrors GerarPdfAsync and differs only in the export method, the file name and the MIME
        /// type.
        /// </summary>
        private async Task GerarCsvAsync()
        {
            var dados = await RelatorioService.ObterRelatorioBaixasAsync(
                filtro.TitularidadeId, filtro.CentroCustoId, filtro.ClienteId, filtro.DocumentoId,
                filtro.DataPagamentoInicio, filtro.DataPagamentoFim,
                filtro.ValorMinimo, filtro.ValorMaximo,
                filtro.PlanoFinanceiroId, filtro.TitularidadeContaId, filtro.TipoBaixa);

            if (!dados.Any())
            {
                Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
                return;
            }

            byte[] csvBytes = ExportService.GerarCsv(dados);
            string base64 = Convert.ToBase64String(csvBytes);

            await JS.InvokeVoidAsync("downloadFile", "Relatorio_TitulosRecebidos_Baixas_BI.csv", "text/csv", base64);
            Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
        }

        private void AbrirPesquisa(TipoPesquisa tipo)
        {
            // pesquisaAtual must be set before the modal opens, because ReceberSelecaoModal uses
            // it to choose the cast and the filter fields to fill.
            pesquisaAtual = tipo;
            switch (tipo)
            {
                case TipoPesquisa.Titularidade:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades";
                    break;
                // Reuses listaTitularidades. Only the title and the fields that the selection
                // fills differ from the Titularidade case.
                case TipoPesquisa.TitularidadeConta:
                    itensPesquisa = listaTitularidades;
                    tituloModalPesquisa = "Titularidades (Conta de Pagamento)";
                    break;
                case TipoPesquisa.CentroCusto:
                    itensPesquisa = listaCentrosCusto;
                    tituloModalPesquisa = "Centros de Custo";
                    break;
                case TipoPesquisa.Cliente:
                    itensPesquisa = listaClientes;
                    tituloModalPesquisa = "Clientes";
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
            // Set after the list and title so that the next render passes the modal a matching
            // list, title and visibility.
            exibirModalPesquisa = true;
        }

        private void FecharModalPesquisa()
        {
            exibirModalPesquisa = false;
        }

        /// <summary>
        /// Casts the selection to the entity type for pesquisaAtual. This relies on itensPesquisa
        /// having come from the matching list in AbrirPesquisa.
        /// </summary>
        private void ReceberSelecaoModal(object selecionado)
        {
            switch (pesquisaAtual)
            {
                case TipoPesquisa.Titularidade:
                    var t = (Titularidade)selecionado;
                    filtro.TitularidadeId = t.Id;
                    filtro.NomeTitularidade = t.Nome;
                    break;
                case TipoPesquisa.TitularidadeConta:
                    var tc = (Titularidade)selecionado;
                    filtro.TitularidadeContaId = tc.Id;
                    filtro.NomeTitularidadeConta = tc.Nome;
                    break;
                case TipoPesquisa.CentroCusto:
                    var cc = (CentroCusto)selecionado;
                    filtro.CentroCustoId = cc.Id;
                    filtro.NomeCentroCusto = cc.Nome;
                    break;
                case TipoPesquisa.Cliente:
                    var c = (Cliente)selecionado;
                    filtro.ClienteId = c.Id;
                    filtro.NomeCliente = c.Nome;
                    break;
                case TipoPesquisa.Documento:
                    var d = (Documento)selecionado;
                    filtro.DocumentoId = d.Id;
                    filtro.NomeDocumento = d.Nome;
                    break;
                case TipoPesquisa.PlanoFinanceiro:
                    var p = (PlanoFinanceiro)selecionado;
                    filtro.PlanoFinanceiroId = p.Id;
                    // PlanoFinanceiro stores Descricao as its display name, matching what
                    // GetDescricaoItem shows in the modal.
                    filtro.NomePlanoFinanceiro = p.Descricao;
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the item's runtime type, because the modal receives an untyped
        /// IEnumerable. An unmatched type yields an empty string.
        /// </summary>
        private string GetCodigoItem(object obj) => obj switch
        {
            Titularidade t => t.Codigo,
            CentroCusto cc => cc.Codigo,
            Cliente c => c.Codigo,
            Documento d => d.Codigo,
            PlanoFinanceiro p => p.Codigo,
            _ => ""
        };

        /// <summary>
        /// Mirrors GetCodigoItem and uses Descricao for PlanoFinanceiro, where the other types use
        /// Nome.
        /// </summary>
        private string GetDescricaoItem(object obj) => obj switch
        {
            Titularidade t => t.Nome,
            CentroCusto cc => cc.Nome,
            Cliente c => c.Nome,
            Documento d => d.Nome,
            PlanoFinanceiro p => p.Descricao,
            _ => ""
        };

        /// <summary>
        /// Each Limpar method sets its Id to null, so that filter goes to the query as null, and
        /// resets its name to "", which brings back the search icon.
        /// </summary>
        private void LimparTitularidade() { filtro.TitularidadeId = null; filtro.NomeTitularidade = ""; }
        private void LimparTitularidadeConta() { filtro.TitularidadeContaId = null; filtro.NomeTitularidadeConta = ""; }
        private void LimparCentroCusto() { filtro.CentroCustoId = null; filtro.NomeCentroCusto = ""; }
        private void LimparCliente() { filtro.ClienteId = null; filtro.NomeCliente = ""; }
        private void LimparDocumento() { filtro.DocumentoId = null; filtro.NomeDocumento = ""; }
        private void LimparPlano() { filtro.PlanoFinanceiroId = null; filtro.NomePlanoFinanceiro = ""; }

        /// <summary>
        /// View state for the filter form. Each lookup keeps a nullable Id for the query and a Nome
        /// string for display.
        /// </summary>
        private class FiltroRelatorio
        {
            public int? TitularidadeId { get; set; }
            public string NomeTitularidade { get; set; } = "";
            public int? CentroCustoId { get; set; }
            public string NomeCentroCusto { get; set; } = "";
            public int? ClienteId { get; set; }
            public string NomeCliente { get; set; } = "";
            public int? DocumentoId { get; set; }
            public string NomeDocumento { get; set; } = "";
            public int? PlanoFinanceiroId { get; set; }
            public string NomePlanoFinanceiro { get; set; } = "";
            public int? TitularidadeContaId { get; set; }
            public string NomeTitularidadeConta { get; set; } = "";

            public string TipoBaixa { get; set; } = "Todos";
            public DateTime? DataPagamentoInicio { get; set; }
            public DateTime? DataPagamentoFim { get; set; }
            public decimal? ValorMinimo { get; set; }
            public decimal? ValorMaximo { get; set; }
        }

        /// <summary>
        /// TitularidadeConta uses the same Titularidade entities as Titularidade but fills the
        /// separate TitularidadeConta fields of filtro.
        /// </summary>
        private enum TipoPesquisa
        {
            Titularidade,
            CentroCusto,
            Cliente,
            Documento,
            PlanoFinanceiro,
            TitularidadeConta
        }
    }
}
