#pragma warning disable 1591

namespace Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using MudBlazor;
using Horizon.Blazor.Components;
using Horizon.Blazor.Components.Layout;
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "CartoesCredito.RelatorioLancamentos,Administrador")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/relatoriolancamentoscartao")]
    public class RelatorioLancamentosCartao : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudText>(0);
            __builder.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(global::MudBlazor.Typo.h4));
            __builder.AddComponentParameter(2, "Class", "mb-4");
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(4, "Relatório de Lançamentos de Cartões");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\n");
            __builder.OpenComponent<global::MudBlazor.MudDivider>(6);
            __builder.AddComponentParameter(7, "Class", "mb-4");
            __builder.CloseComponent();
            __builder.AddMarkupContent(8, "\n\n");
            __builder.OpenComponent<global::MudBlazor.MudPaper>(9);
            __builder.AddComponentParameter(10, "Class", "pa-4");
            __builder.AddComponentParameter(11, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(3));
            __builder.AddAttribute(12, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudText>(13);
                __builder2.AddComponentParameter(14, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                __builder2.AddComponentParameter(15, "Class", "mb-4");
                __builder2.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(17, "Filtros");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\n\n    ");
                __builder2.OpenComponent<global::MudBlazor.MudGrid>(19);
                __builder2.AddAttribute(20, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(21);
                    __builder3.AddComponentParameter(22, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(23, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __Blazor.Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios.RelatorioLancamentosCartao.TypeInference.CreateMudTextField_0(__builder4, 25, 26, 
                                           NomeCartao
                        , 27, "Cartão de Crédito", 28, global::MudBlazor.Variant.Outlined, 29, 
                                           true
                        , 30, global::MudBlazor.Adornment.End, 31, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 32, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           () => AbrirPesquisa(TipoPesquisa.CartaoCredito)
                        ), 33, 
                                           true
                        , 34, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           LimparCartao
                        ));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(35, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(36);
                    __builder3.AddComponentParameter(37, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(38, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __Blazor.Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios.RelatorioLancamentosCartao.TypeInference.CreateMudTextField_1(__builder4, 40, 41, 
                                           NomePlanoFinanceiro
                        , 42, "Plano Financeiro", 43, global::MudBlazor.Variant.Outlined, 44, 
                                           true
                        , 45, global::MudBlazor.Adornment.End, 46, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 47, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           () => AbrirPesquisa(TipoPesquisa.PlanoFinanceiro)
                        ), 48, 
                                           true
                        , 49, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           LimparPlano
                        ));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(50, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(51);
                    __builder3.AddComponentParameter(52, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(53, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                    __builder3.AddAttribute(54, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __Blazor.Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios.RelatorioLancamentosCartao.TypeInference.CreateMudTextField_2(__builder4, 55, 56, 
                                           NomeCentroCusto
                        , 57, "Centro de Custo", 58, global::MudBlazor.Variant.Outlined, 59, 
                                           true
                        , 60, global::MudBlazor.Adornment.End, 61, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>", 62, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           () => AbrirPesquisa(TipoPesquisa.CentroCusto)
                        ), 63, 
                                           true
                        , 64, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           LimparCentroCusto
                        ));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(65, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(66);
                    __builder3.AddComponentParameter(67, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(68, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.AddAttribute(69, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudDatePicker>(70);
                        __builder4.AddComponentParameter(71, "Label", "Emissão Início");
                        __builder4.AddComponentParameter(72, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                        __builder4.AddComponentParameter(73, "Date", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(
                                                         filtro.EmissaoInicio
                        ));
                        __builder4.AddComponentParameter(74, "DateChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                         __value => filtro.EmissaoInicio = __value, filtro.EmissaoInicio))));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(75, "\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(76);
                    __builder3.AddComponentParameter(77, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(78, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.AddAttribute(79, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudDatePicker>(80);
                        __builder4.AddComponentParameter(81, "Label", "Emissão Fim");
                        __builder4.AddComponentParameter(82, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Outlined));
                        __builder4.AddComponentParameter(83, "Date", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(
                                                         filtro.EmissaoFim
                        ));
                        __builder4.AddComponentParameter(84, "DateChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                         __value => filtro.EmissaoFim = __value, filtro.EmissaoFim))));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(85, "\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(86);
                    __builder3.AddComponentParameter(87, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                    __builder3.AddComponentParameter(88, "md", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.AddComponentParameter(89, "Class", "d-flex align-center");
                    __builder3.AddAttribute(90, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __Blazor.Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios.RelatorioLancamentosCartao.TypeInference.CreateMudSwitch_3(__builder4, 91, 92, "Apenas Faturas Abertas", 93, global::MudBlazor.Color.Primary, 94, 
                                                         filtro.ApenasAbertos
                        , 95, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                         __value => filtro.ApenasAbertos = __value, filtro.ApenasAbertos)));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(96, "\n\n    ");
                __builder2.OpenElement(97, "div");
                __builder2.AddAttribute(98, "class", "mt-4 d-flex gap-2");
                __builder2.OpenComponent<global::MudBlazor.MudButton>(99);
                __builder2.AddComponentParameter(100, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
                __builder2.AddComponentParameter(101, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Error));
                __builder2.AddComponentParameter(102, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                               GerarPdfAsync
                )));
                __builder2.AddAttribute(103, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(104, "Gerar PDF");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(105, "\n        ");
                __builder2.OpenComponent<global::MudBlazor.MudButton>(106);
                __builder2.AddComponentParameter(107, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
                __builder2.AddComponentParameter(108, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Success));
                __builder2.AddComponentParameter(109, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                               GerarCsvAsync
                )));
                __builder2.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(111, "Gerar CSV");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(112, "\n\n");
            __builder.OpenComponent<global::Horizon.Blazor.Components.ModalPesquisaGenerica>(113);
            __builder.AddComponentParameter(114, "Exibindo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                             exibirModalPesquisa
            ));
            __builder.AddComponentParameter(115, "TituloModal", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                           tituloModalPesquisa
            ));
            __builder.AddComponentParameter(116, "Itens", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.IEnumerable>(
                     itensPesquisa
            ));
            __builder.AddComponentParameter(117, "GetCodigo", (object)(
             new System.Func<object, string>(GetCodigoItem)
            ));
            __builder.AddComponentParameter(118, "GetDescricao", (object)(
                 new System.Func<object, string>(GetDescricaoItem)
            ));
            __builder.AddComponentParameter(119, "OnSelecionado", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Object>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, 
                                     ReceberSelecaoModal
            )));
            __builder.AddComponentParameter(120, "OnFechado", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                         () => exibirModalPesquisa = false
            )));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998

    private bool exibirModalPesquisa;
    private TipoPesquisa pesquisaAtual;
    private System.Collections.IEnumerable itensPesquisa;

    private FiltroRelatorio filtro = new();

    private string tituloModalPesquisa = "";
    private string NomeCartao = "";
    private string NomePlanoFinanceiro = "";
    private string NomeCentroCusto = "";

    private enum TipoPesquisa
    {
        CartaoCredito,
        PlanoFinanceiro,
        CentroCusto
    }

    private List<Horizon.Domain.Entities.CartoesCredito.CartaoCredito> listaCartoes = new();
    private List<Horizon.Domain.Entities.Essenciais.PlanoFinanceiro> listaPlanos = new();
    private List<Horizon.Domain.Entities.Essenciais.CentroCusto> listaCentros = new();


    [Inject] private Horizon.Application.Services.Essenciais.CentroCustoService CentroCustoService { get; set; } = default!;
    [Inject] private Horizon.Application.Services.Essenciais.PlanoFinanceiroService PlanoFinanceiroService { get; set; } = default!;
    [Inject] private Horizon.Application.Services.CartoesCredito.CartaoCreditoService CartaoCreditoService { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        listaCartoes = await CartaoCreditoService.BuscarFiltradoAsync("", "Ativos", "", "", "");
        listaPlanos = await PlanoFinanceiroService.BuscarFiltradoAsync("", "", "Todos", "Ativos");
        listaCentros = await CentroCustoService.BuscarFiltradoAsync("", "", "Ativos");
    }

    private async Task GerarPdfAsync()
    {
        var dados = await RelatorioService.ObterRelatorioLancamentosAsync(
            filtro.CartaoCreditoId,
            filtro.EmissaoInicio,
            filtro.EmissaoFim,
            filtro.PlanoFinanceiroId,
            filtro.CentroCustoId,
            filtro.ApenasAbertos);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var bytesArquivo = ExportService.GerarPdf(dados);


        await JS.InvokeVoidAsync("downloadFile", 
            "Relatorio_LancamentosCartao.pdf", 
            "application/pdf", 
            Convert.ToBase64String(bytesArquivo));

        Snackbar.Add("PDF gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }

    private async Task GerarCsvAsync()
    {
        var dados = await RelatorioService.ObterRelatorioLancamentosAsync(
            filtro.CartaoCreditoId,
            filtro.EmissaoInicio,
            filtro.EmissaoFim,
            filtro.PlanoFinanceiroId,
            filtro.CentroCustoId,
            filtro.ApenasAbertos);

        if (!dados.Any())
        {
            Snackbar.Add("Nenhum registro encontrado.", Severity.Warning);
            return;
        }

        var bytesArquivo = ExportService.GerarCsv(dados);
        await JS.InvokeVoidAsync("downloadFile", 
            "Relatorio_LancamentosCartao_BI.csv", 
            "text/csv", 
            Convert.ToBase64String(bytesArquivo));

        Snackbar.Add("CSV gerado com sucesso para sua pasta de Downloads.", Severity.Success);
    }


    private void AbrirPesquisa(TipoPesquisa tipo)
    {
        pesquisaAtual = tipo;

        switch (tipo)
        {
            case TipoPesquisa.CartaoCredito:
                itensPesquisa = listaCartoes;
                tituloModalPesquisa = "Cartões";
                break;

            case TipoPesquisa.PlanoFinanceiro:
                itensPesquisa = listaPlanos;
                tituloModalPesquisa = "Planos";
                break;

            case TipoPesquisa.CentroCusto:
                itensPesquisa = listaCentros;
                tituloModalPesquisa = "Centros de Custo";
                break;
        }

        exibirModalPesquisa = true;
    }

    private void ReceberSelecaoModal(object selecionado)
    {
        switch (pesquisaAtual)
        {
            case TipoPesquisa.CartaoCredito:
                var cartao = (Horizon.Domain.Entities.CartoesCredito.CartaoCredito)selecionado;
                filtro.CartaoCreditoId = cartao.Id;
                NomeCartao = $"{cartao.NumeroCartao} - {cartao.ApelidoCartao}";
                break;

            case TipoPesquisa.PlanoFinanceiro:
                var plano = (Horizon.Domain.Entities.Essenciais.PlanoFinanceiro)selecionado;
                filtro.PlanoFinanceiroId = plano.Id;
                NomePlanoFinanceiro = plano.Descricao;
                break;

            case TipoPesquisa.CentroCusto:
                var centroCusto = (Horizon.Domain.Entities.Essenciais.CentroCusto)selecionado;
                filtro.CentroCustoId = centroCusto.Id;
                NomeCentroCusto = centroCusto.Nome;
                break;
        }
    }

    private string GetCodigoItem(object obj) =>
    obj switch
    {
        Horizon.Domain.Entities.CartoesCredito.CartaoCredito u => u.NumeroCartao,
        Horizon.Domain.Entities.Essenciais.PlanoFinanceiro p => p.Codigo,
        Horizon.Domain.Entities.Essenciais.CentroCusto c => c.Codigo,
        _ => ""
    };

    private string GetDescricaoItem(object obj) =>
        obj switch
        {
            Horizon.Domain.Entities.CartoesCredito.CartaoCredito u => u.ApelidoCartao,
            Horizon.Domain.Entities.Essenciais.PlanoFinanceiro p => p.Descricao,
            Horizon.Domain.Entities.Essenciais.CentroCusto c => c.Nome,
            _ => ""
        };

    private void LimparCartao()
    {
        filtro.CartaoCreditoId = null;
        NomeCartao = "";
    }

    private void LimparPlano()
    {
        filtro.PlanoFinanceiroId = null;
        NomePlanoFinanceiro = "";
    }

    private void LimparCentroCusto()
    {
        filtro.CentroCustoId = null;
        NomeCentroCusto = "";
    }


    [Inject] private Horizon.Application.Services.CartoesCredito.Relatorios.LancamentoCartaoCreditoRelatorioQueryService RelatorioService { get; set; } = default!;
    [Inject] private Horizon.Application.Services.CartoesCredito.Relatorios.LancamentoCartaoCreditoRelatorioExportService ExportService { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    private class FiltroRelatorio
    {
        public int? CartaoCreditoId { get; set; }
        public int? PlanoFinanceiroId { get; set; }
        public int? CentroCustoId { get; set; }
        public DateTime? EmissaoInicio { get; set; }
        public DateTime? EmissaoFim { get; set; }
        public bool ApenasAbertos { get; set; }
    }

    }
}
namespace __Blazor.Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios.RelatorioLancamentosCartao
{
    internal static class TypeInference
    {
        public static void CreateMudTextField_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::System.String __arg1, int __seq2, global::MudBlazor.Variant __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::MudBlazor.Adornment __arg4, int __seq5, global::System.String __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg8)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        __builder.AddAttribute(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "Label", __arg1);
        __builder.AddAttribute(__seq2, "Variant", __arg2);
        __builder.AddAttribute(__seq3, "ReadOnly", __arg3);
        __builder.AddAttribute(__seq4, "Adornment", __arg4);
        __builder.AddAttribute(__seq5, "AdornmentIcon", __arg5);
        __builder.AddAttribute(__seq6, "OnAdornmentClick", __arg6);
        __builder.AddAttribute(__seq7, "Clearable", __arg7);
        __builder.AddAttribute(__seq8, "OnClearButtonClick", __arg8);
        __builder.CloseComponent();
        }
        public static void CreateMudTextField_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::System.String __arg1, int __seq2, global::MudBlazor.Variant __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::MudBlazor.Adornment __arg4, int __seq5, global::System.String __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg8)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        __builder.AddAttribute(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "Label", __arg1);
        __builder.AddAttribute(__seq2, "Variant", __arg2);
        __builder.AddAttribute(__seq3, "ReadOnly", __arg3);
        __builder.AddAttribute(__seq4, "Adornment", __arg4);
        __builder.AddAttribute(__seq5, "AdornmentIcon", __arg5);
        __builder.AddAttribute(__seq6, "OnAdornmentClick", __arg6);
        __builder.AddAttribute(__seq7, "Clearable", __arg7);
        __builder.AddAttribute(__seq8, "OnClearButtonClick", __arg8);
        __builder.CloseComponent();
        }
        public static void CreateMudTextField_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::System.String __arg1, int __seq2, global::MudBlazor.Variant __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::MudBlazor.Adornment __arg4, int __seq5, global::System.String __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg8)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        __builder.AddAttribute(__seq0, "Value", __arg0);
        __builder.AddAttribute(__seq1, "Label", __arg1);
        __builder.AddAttribute(__seq2, "Variant", __arg2);
        __builder.AddAttribute(__seq3, "ReadOnly", __arg3);
        __builder.AddAttribute(__seq4, "Adornment", __arg4);
        __builder.AddAttribute(__seq5, "AdornmentIcon", __arg5);
        __builder.AddAttribute(__seq6, "OnAdornmentClick", __arg6);
        __builder.AddAttribute(__seq7, "Clearable", __arg7);
        __builder.AddAttribute(__seq8, "OnClearButtonClick", __arg8);
        __builder.CloseComponent();
        }
        public static void CreateMudSwitch_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
        __builder.AddAttribute(__seq0, "Label", __arg0);
        __builder.AddAttribute(__seq1, "Color", __arg1);
        __builder.AddAttribute(__seq2, "Value", __arg2);
        __builder.AddAttribute(__seq3, "ValueChanged", __arg3);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
