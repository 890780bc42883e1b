/*
 * Builds, in code, a Blazor page that collects filters for a payables report and exports the
 * matching records as PDF or CSV. On start it loads five lookup lists. Each lookup field opens one
 * shared search modal, fed with the list for that field, and the chosen item's id and display name
 * are written into a single FiltroRelatorio instance. pesquisaAtual records which field opened the
 * modal, so ReceberSelecaoModal knows which type to cast to and where to store it. Both export
 * buttons send the same filter to the query service and stop with a warning when nothing matches.
 * Otherwise they pass the file, as Base64, to a JavaScript downloadFile function.
 */
using System.Collections;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.Essenciais;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Horizon.Blazor.Components.Pages.ContasPagar.Relatorios
{
	/// <summary>
	/// Users holding either of the two listed roles may open the page.
	/// </summary>
	[Authorize(Roles = "ContasPagar.RelatorioContasPagar,Administrador")]
	[Route("/relatoriocontaspagar")]
	public class RelatorioContasPagarPage : ComponentBase
	{
		/// <summary>
		/// Raw SVG path markup used as the adornment icon while a lookup field is empty; once a
		/// value is chosen the field shows the Clear icon instead.
		/// </summary>
		private const string IconePesquisa = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

		[Inject] private IJSRuntime JS { get; set; } = default!;
		[Inject] private ISnackbar Snackbar { get; set; } = default!;

		[Inject] private PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
		[Inject] private CentroCustoService CentroCustoService { get; set; } = default!;
		[Inject] private TitularidadeService TitularidadeService { get; set; } = default!;
		[Inject] private DocumentoService DocumentoService { get; set; } = default!;
		[Inject] private CredorService CredorService { get; set; } = default!;
		[Inject] private ContasPagarRelatorioExportService ExportService { get; set; } = default!;
		[Inject] private ContasPagarRelatorioQueryService RelatorioService { get; set; } = default!;

		/// <summary>
		/// Single filter state shared by the render tree, the modal handlers, the clear methods and
		/// both exports. Each lookup keeps an id, which goes to the query, and a name, which is
		/// only displayed.
		/// </summary>
		private FiltroRelatorio filtro = new FiltroRelatorio();

		private List<Titularidade> listaTitularidades = new();
		private List<CentroCusto> listaCentrosCusto = new();
		private List<Credor> listaCredores = new();
		private List<Documento> listaDocumentos = new();
		private List<PlanoFinanceiro> listaPlanos = new();

		private bool exibirModalPesquisa = false;

		/// <summary>
		/// Set by AbrirPesquisa before the modal opens and read by ReceberSelecaoModal. The two
		/// must agree, or the cast on selection fails.
		/// </summary>
		private TipoPesquisa pesquisaAtual;

		/// <summary>
		/// Points at one of the five lookup lists, not a copy, so the modal shows whatever that
		/// list holds when it renders.
		/// </summary>
		private IEnumerable? itensPesquisa;

		private string tituloModalPesquisa = "";

		/// <summary>
		/// Sequence numbers restart at 0 inside each child RenderFragment, because every lambda
		/// gets its own builder scope. They only need to be unique and stable within one scope.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.h4);
			builder.AddComponentParameter(2, "Class", "mb-4");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(0, "Relatório de Contas a Pagar")));
			builder.CloseComponent();

			builder.OpenComponent<MudDivider>(4);
			builder.AddComponentParameter(5, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudPaper>(6);
			builder.AddComponentParameter(7, "Class", "pa-4");
			builder.AddComponentParameter(8, "Elevation", 3);
			builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(papel =>
			{
				papel.OpenComponent<MudText>(0);
				papel.AddComponentParameter(1, "Typo", Typo.h6);
				papel.AddComponentParameter(2, "Class", "mb-4");
				papel.AddComponentParameter(3, "ChildContent", (RenderFragment)(subtitulo => subtitulo.AddContent(0, "Filtros")));
				papel.CloseComponent();

				papel.OpenComponent<MudGrid>(4);
				papel.AddComponentParameter(5, "ChildContent", (RenderFragment)(grade =>
				{
					// The five calls use sequences 0 to 4 in this scope, so the next MudItem
					// starts at 5. Each call wraps its content in a region with its own numbering.
					AdicionarCampoPesquisa(grade, 0, "Titularidade", filtro.NomeTitularidade, TipoPesquisa.Titularidade, LimparTitularidade);
					AdicionarCampoPesquisa(grade, 1, "Centro de Custo", filtro.NomeCentroCusto, TipoPesquisa.CentroCusto, LimparCentroCusto);
					AdicionarCampoPesquisa(grade, 2, "Credor", filtro.NomeCredor, TipoPesquisa.Credor, LimparCredor);
					AdicionarCampoPesquisa(grade, 3, "Documento", filtro.NomeDocumento, TipoPesquisa.Documento, LimparDocumento);
					AdicionarCampoPesquisa(grade, 4, "Plano Financeiro", filtro.NomePlanoFinanceiro, TipoPesquisa.PlanoFinanceiro, LimparPlano);

					grade.OpenComponent<MudItem>(5);
					grade.AddComponentParameter(6, "xs", 12);
					grade.AddComponentParameter(7, "md", 2);
					grade.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudNumericField<decimal?>>(0);
						item.AddComponentParameter(1, "Label", "Valor Mínimo");
						item.AddComponentParameter(2, "Variant", Variant.Outlined);
						item.AddComponentParameter(3, "Value", filtro.ValorMinimo);
						// Factory.Create with this as receiver re-renders the page after the
						// handler runs, so the new value is shown on the next pass. The two
						// amounts are stored as entered, without being compared to each other.
						item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, valor => filtro.ValorMinimo = valor));
						item.CloseComponent();
					}));
					grade.CloseComponent();

					grade.OpenComponent<MudItem>(9);
					grade.AddComponentParameter(10, "xs", 12);
					grade.AddComponentParameter(11, "md", 2);
					grade.AddComponentParameter(12, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudNumericField<decimal?>>(0);
						item.AddComponentParameter(1, "Label", "Valor Máximo");
						item.AddComponentParameter(2, "Variant", Variant.Outlined);
						item.AddComponentParameter(3, "Value", filtro.ValorMaximo);
						item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, valor => filtro.ValorMaximo = valor));
						item.CloseComponent();
					}));
					grade.CloseComponent();

					grade.OpenComponent<MudItem>(13);
					grade.AddComponentParameter(14, "xs", 12);
					grade.AddComponentParameter(15, "md", 3);
					grade.AddComponentParameter(16, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudDatePicker>(0);
						item.AddComponentParameter(1, "Label", "Vencimento Inicial");
						item.AddComponentParameter(2, "Variant", Variant.Outlined);
						item.AddComponentParameter(3, "Date", filtro.VencimentoInicio);
						// Dates are kept as nullable DateTime. Leaving a picker empty sends null
						// to the query for that bound.
						item.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, data => filtro.VencimentoInicio = data));
						item.CloseComponent();
					}));
					grade.CloseComponent();

					grade.OpenComponent<MudItem>(17);
					grade.AddComponentParameter(18, "xs", 12);
					grade.AddComponentParameter(19, "md", 3);
					grade.AddComponentParameter(20, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudDatePicker>(0);
						item.AddComponentParameter(1, "Label", "Vencimento Final");
						item.AddComponentParameter(2, "Variant", Variant.Outlined);
						item.AddComponentParameter(3, "Date", filtro.VencimentoFim);
						item.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, data => filtro.VencimentoFim = data));
						item.CloseComponent();
					}));
					grade.CloseComponent();
				}));
				papel.CloseComponent();

				papel.OpenElement(6, "div");
				papel.AddAttribute(7, "class", "mt-4 d-flex gap-2");

				papel.OpenComponent<MudButton>(8);
				papel.AddComponentParameter(9, "Variant", Variant.Filled);
				papel.AddComponentParameter(10, "Color", Color.Error);
				// Buttons call the export methods directly. Nothing is disabled while an export
				// runs, so each click starts its own query.
				papel.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarPdfAsync));
				papel.AddComponentParameter(12, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Gerar PDF")));
				papel.CloseComponent();

				papel.OpenComponent<MudButton>(13);
				papel.AddComponentParameter(14, "Variant", Variant.Filled);
				papel.AddComponentParameter(15, "Color", Color.Success);
				papel.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GerarCsvAsync));
				papel.AddComponentParameter(17, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Gerar CSV")));
				papel.CloseComponent();

				papel.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<ModalPesquisaGenerica>(10);
			// The modal's visibility follows this field. AbrirPesquisa sets it true, and
			// FecharModalPesquisa, wired to OnFechado, sets it false.
			builder.AddComponentParameter(11, "Exibindo", exibirModalPesquisa);
			builder.AddComponentParameter(12, "TituloModal", tituloModalPesquisa);
			builder.AddComponentParameter(13, "Itens", itensPesquisa);
			// The modal receives items as plain objects and uses these two delegates to show a
			// code and a description for each row.
			builder.AddComponentParameter(14, "GetCodigo", new Func<object, string>(GetCodigoItem));
			builder.AddComponentParameter(15, "GetDescricao", new Func<object, string>(GetDescricaoItem));
			builder.AddComponentParameter(16, "OnSelecionado", EventCallback.Factory.Create<object>(this, ReceberSelecaoModal));
			builder.AddComponentParameter(17, "OnFechado", EventCallback.Factory.Create(this, FecharModalPesquisa));
			builder.CloseComponent();
		}

		/// <summary>
		/// Renders one read-only lookup field. Its adornment either opens the search for tipo or
		/// runs limpar, depending on whether valor is empty.
		/// </summary>
		private void AdicionarCampoPesquisa(RenderTreeBuilder builder, int sequencia, string rotulo, string valor, TipoPesquisa tipo, Action limpar)
		{
			// Opening a region gives the field its own sequence space, so the same inner numbers 0
			// to 9 can be reused by all five calls without clashing.
			builder.OpenRegion(sequencia);
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "md", 4);
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(campo =>
			{
				campo.OpenComponent<MudTextField<string>>(0);
				campo.AddComponentParameter(1, "Value", valor);
				campo.AddComponentParameter(2, "Label", rotulo);
				campo.AddComponentParameter(3, "Variant", Variant.Outlined);
				// The text cannot be typed. A value is only set through the search popup and only
				// removed by the adornment, which clears a chosen value since read-only fields hide
				// the clear button.
				campo.AddComponentParameter(4, "ReadOnly", true);
				campo.AddComponentParameter(5, "Adornment", Adornment.End);
				// An empty name means nothing is selected. The Limpar methods reset names to ""
				// rather than null, which brings the search icon back.
				campo.AddComponentParameter(6, "AdornmentIcon", string.IsNullOrEmpty(valor) ? IconePesquisa : Icons.Material.Filled.Clear);
				campo.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
				{
					// valor is captured when the tree is built. Each re-render rebuilds this
					// closure, so a click acts on the value currently displayed.
					if (string.IsNullOrEmpty(valor))
						AbrirPesquisa(tipo);
					else
						limpar();
				}));
				campo.AddComponentParameter(8, "Clearable", true);
				// The same limpar action also serves the built-in clear button.
				campo.AddComponentParameter(9, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, limpar));
				campo.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// The five lists are loaded one after another with fixed filter strings. Until each await
		/// completes its list stays empty, so a modal opened earlier would show no items.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			listaTitularidades = await TitularidadeService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
			listaCredores = await CredorService.BuscarFiltradoAsync("", "", "", "Ativos", "Todos");
			listaDocumentos = await DocumentoService.BuscarFiltradoAsync("", "", "Ativos");
			listaCentrosCusto = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
			listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "A", "Ativos");
		}

		private async Task GerarPdfAsync()
		{
			// Every filter field is passed by name. Ids left unset and empty dates or amounts are
			// sent as null.
			var dados = await RelatorioService.ObterRelatorioContasPagarAsync(
				titularidadeId: filtro.TitularidadeId,
				centroCustoId: filtro.CentroCustoId,
				credorId: filtro.CredorId,
				documentoId: filtro.DocumentoId,
				vencimentoInicio: filtro.VencimentoInicio,
				vencimentoFim: filtro.VencimentoFim,
				valorMinimo: filtro.ValorMinimo,
				valorMaximo: filtro.ValorMaximo,
				planoFinanceiroId: filtro.PlanoFinanceiroId);

			// With no rows the method warns and returns before building or downloading anything.
			if (!dados.Any())
			{
				Snackbar.Add("Nenhum registro encontrado.",
					MudBlazor.Severity.Warning);
				return;
			}

			var pdf = ExportService.GerarPdf(dados);

			// The byte array is sent to JavaScript as Base64 text; for example, 3 bytes become 4
			// characters.
			var base64 = Convert.ToBase64String(pdf);

			// Expects a global JavaScript function named downloadFile that takes a file name, a
			// MIME type and the Base64 content.
			await JS.InvokeVoidAsync(
				"downloadFile",
				"Relatorio_ContasPagar.pdf",
				"application/pdf",
				base64);

			Snackbar.Add(
				"PDF gerado e baixado com sucesso para sua pasta de Downloads).",
				MudBlazor.Severity.Success);
		}

		private async Task GerarCsvAsync()
		{
			// Same query as the PDF export; only the exporter, file name and MIME type differ.
			var dados = await RelatorioService.ObterRelatorioContasPagarAsync(
				titularidadeId: filtro.TitularidadeId,
				centroCustoId: filtro.CentroCustoId,
				credorId: filtro.CredorId,
				documentoId: filtro.DocumentoId,
				vencimentoInicio: filtro.VencimentoInicio,
				vencimentoFim: filtro.VencimentoFim,
				valorMinimo: filtro.ValorMinimo,
				valorMaximo: filtro.ValorMaximo,
				planoFinanceiroId: filtro.PlanoFinanceiroId);

			if (!dados.Any())
			{
				Snackbar.Add("Nenhum registro encontrado.",
					MudBlazor.Severity.Warning);
				return;
			}

			var csv = ExportService.GerarCsv(dados);

			var base64 = Convert.ToBase64String(csv);

			await JS.InvokeVoidAsync(
				"downloadFile",
				"Relatorio_ContasPagar.csv",
				"text/csv",
				base64);

			Snackbar.Add(
				"CSV gerado e baixado com sucesso para sua pasta de Downloads).",
				MudBlazor.Severity.Success);
		}

		/// <summary>
		/// Stores the lookup kind, points the modal at the matching list and title, then shows the
		/// modal. All five enum values have a case.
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

				case TipoPesquisa.CentroCusto:
					itensPesquisa = listaCentrosCusto;
					tituloModalPesquisa = "Centros de Custo";
					break;

				case TipoPesquisa.Credor:
					itensPesquisa = listaCredores;
					tituloModalPesquisa = "Credores";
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

		private void FecharModalPesquisa()
		{
			exibirModalPesquisa = false;
		}

		/// <summary>
		/// Casts the selection to the type that belongs to pesquisaAtual and copies its id and
		/// display text into filtro. Only the lookup that opened the modal is changed.
		/// </summary>
		private void ReceberSelecaoModal(object selecionado)
		{
			switch (pesquisaAtual)
			{
				case TipoPesquisa.Titularidade:
					{
						var item = (Titularidade)selecionado;

						filtro.TitularidadeId = item.Id;
						filtro.NomeTitularidade = item.Nome;
						break;
					}

				case TipoPesquisa.CentroCusto:
					{
						var item = (CentroCusto)selecionado;

						filtro.CentroCustoId = item.Id;
						filtro.NomeCentroCusto = item.Nome;
						break;
					}

				case TipoPesquisa.Credor:
					{
						var item = (Credor)selecionado;

						filtro.CredorId = item.Id;
						filtro.NomeCredor = item.Nome;
						break;
					}

				case TipoPesquisa.Documento:
					{
						var item = (Documento)selecionado;

						filtro.DocumentoId = item.Id;
						filtro.NomeDocumento = item.Nome;
						break;
					}

				case TipoPesquisa.PlanoFinanceiro:
					{
						// PlanoFinanceiro is shown by Descricao rather than Nome, matching
						// GetDescricaoItem, so the field shows the same text as the modal row.
						var item = (PlanoFinanceiro)selecionado;

						filtro.PlanoFinanceiroId = item.Id;
						filtro.NomePlanoFinanceiro = item.Descricao;
						break;
					}
			}
		}

		/// <summary>
		/// Matches on the runtime type of each modal item. Any other type yields "", and so does a
		/// null obj, since no type pattern matches null.
		/// </summary>
		private string GetCodigoItem(object obj)
		{
			switch (obj)
			{
				case Titularidade t:
					return t.Codigo;

				case CentroCusto c:
					return c.Codigo;

				case Credor c:
					return c.Codigo;

				case Documento d:
					return d.Codigo;

				case PlanoFinanceiro p:
					return p.Codigo;

				default:
					return "";
			}
		}

		/// <summary>
		/// Returns the same text the selection handler stores as the field name, so the list row
		/// and the filled field agree.
		/// </summary>
		private string GetDescricaoItem(object obj)
		{
			switch (obj)
			{
				case Titularidade t:
					return t.Nome;

				case CentroCusto c:
					return c.Nome;

				case Credor c:
					return c.Nome;

				case Documento d:
					return d.Nome;

				case PlanoFinanceiro p:
					return p.Descricao;

				default:
					return "";
			}
		}

		/// <summary>
		/// Each Limpar method clears one id and name pair. The next query leaves that lookup null,
		/// and the field falls back to the search icon.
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

		private void LimparCredor()
		{
			filtro.CredorId = null;
			filtro.NomeCredor = "";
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

		/// <summary>
		/// Names start as "" so the render code and the IsNullOrEmpty checks never see null before
		/// a selection.
		/// </summary>
		private class FiltroRelatorio
		{
			public int? TitularidadeId { get; set; }
			public int? CentroCustoId { get; set; }
			public int? CredorId { get; set; }
			public int? DocumentoId { get; set; }
			public int? PlanoFinanceiroId { get; set; }
			public DateTime? VencimentoInicio { get; set; }
			public DateTime? VencimentoFim { get; set; }
			public decimal? ValorMinimo { get; set; }
			public decimal? ValorMaximo { get; set; }

			public string NomeTitularidade { get; set; } = "";
			public string NomeCentroCusto { get; set; } = "";
			public string NomeCredor { get; set; } = "";
			public string NomeDocumento { get; set; } = "";
			public string NomePlanoFinanceiro { get; set; } = "";
		}

		/// <summary>
		/// Chooses both the list the modal shows and the type a selection is cast to.
		/// </summary>
		private enum TipoPesquisa
		{
			Titularidade,
			CentroCusto,
			Credor,
			Documento,
			PlanoFinanceiro
		}
	}
}
