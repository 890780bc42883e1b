/*
 * Implements a planning-record screen that switches between a query view (a filter panel above a
 * paged table) and a create/edit form, building all markup by hand with RenderTreeBuilder instead
 * of Razor syntax. Page fields hold the state: visaoAtual picks the view, Planejamentos feeds the
 * table, filtro backs the filter inputs, planejamentoAtual is the form model and
 * ProjetosDisponiveis fills the project selector. Initialization loads the records and the active
 * projects. Each button's handler calls PlanejamentoService and changes those fields, and the page
 * re-renders once the handler finishes. Saving turns the form model into a command, and deletion
 * checks for related records and asks for confirmation first.
 */
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Services.Projetos;
using Horizon.Domain.Entities.Projetos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Horizon.Blazor.Components.Pages.Projetos
{
    // Rota Blazor (Interface Web)
    [Route("/planejamento")]
    public class PlanejamentoPage : ComponentBase
    {
        // Serviços injetados pelo Blazor
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private ProjetoService ProjetoService { get; set; } = null!;

        // Serviço dedicado de Planejamento
        [Inject] private PlanejamentoService PlanejamentoService { get; set; } = null!;

        /// <summary>
        /// Only one view is drawn at a time: BuildRenderTree renders either the filter and table or
        /// the form, never both.
        /// </summary>
        private enum VisaoAtiva { Consulta, Cadastro }
        /// <summary>
        /// Starting in Consulta means the first render shows the filter and the table, which loads
        /// while OnInitializedAsync runs.
        /// </summary>
        private VisaoAtiva visaoAtual = VisaoAtiva.Consulta;

        /// <summary>
        /// Stays null until the first load finishes. RenderizarTabela treats null as "loading" and
        /// an empty list as "no records", so these two states must stay distinct.
        /// </summary>
        private List<Planejamento>? Planejamentos;
        /// <summary>
        /// The EditForm model. AbrirFormularioNovo and Editar always replace it with a new
        /// instance, so typing in the form never touches the row objects shown in the grid.
        /// </summary>
        private Planejamento planejamentoAtual = new Planejamento();

        // Combo de Projetos Operacionais
        private List<Projeto>? ProjetosDisponiveis;

        // Estado do filtro de consulta
        private FiltroPlanejamento filtro = new();

        // Classe auxiliar interna do filtro
        public class FiltroPlanejamento
        {
            /// <summary>
            /// These start as empty strings rather than null and are passed unchanged to
            /// BuscarFiltradoAsync when the user clicks Consultar.
            /// </summary>
            public string Codigo { get; set; } = string.Empty;
            public string Nome { get; set; } = string.Empty;
            public string Projeto { get; set; } = string.Empty;
        }

        // Monta a tela: título, consulta com grid ou formulário de cadastro
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor diffs render trees by sequence number, so each call site keeps a fixed
            // literal. Here the title and divider use 0 to 5 and the view branches use regions 6
            // to 8.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h4);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", Texto("Gestão de Planejamentos"));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(4);
            builder.AddComponentParameter(5, "Class", "mb-4");
            builder.CloseComponent();

            if (visaoAtual == VisaoAtiva.Consulta)
            {
                // OpenRegion gives each helper its own sequence space, so the helpers can start
                // numbering at 0 without clashing with the numbers used here.
                builder.OpenRegion(6);
                RenderizarFiltro(builder);
                builder.CloseRegion();

                builder.OpenRegion(7);
                RenderizarTabela(builder);
                builder.CloseRegion();
            }
            else if (visaoAtual == VisaoAtiva.Cadastro)
            {
                builder.OpenRegion(8);
                RenderizarFormulario(builder);
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// Wraps plain text as a RenderFragment for ChildContent parameters. AddContent
        /// HTML-encodes the text, so user data such as names renders literally.
        /// </summary>
        private static RenderFragment Texto(string texto) => b => b.AddContent(0, texto);

        /// <summary>
        /// AddMarkupContent inserts the string as raw HTML without encoding, so it is only fed
        /// fixed literal markup here and never record data.
        /// </summary>
        private static RenderFragment Marcacao(string html) => b => b.AddMarkupContent(0, html);

        // Painel de filtros da consulta
        private void RenderizarFiltro(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-4 mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            // The cast gives the lambda a delegate type, because AddComponentParameter takes an
            // object and an untyped lambda cannot convert to it.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(painel =>
            {
                painel.OpenElement(0, "div");
                painel.AddAttribute(1, "class", "d-flex justify-content-between align-items-center mb-4");

                painel.OpenComponent<MudText>(2);
                painel.AddComponentParameter(3, "Typo", Typo.h6);
                painel.AddComponentParameter(4, "Color", Color.Primary);
                painel.AddComponentParameter(5, "ChildContent", Marcacao("<strong>Filtro de Consulta</strong>"));
                painel.CloseComponent();

                painel.OpenComponent<MudButton>(6);
                painel.AddComponentParameter(7, "Color", Color.Success);
                painel.AddComponentParameter(8, "Variant", Variant.Filled);
                // Passing this as the receiver makes the page re-render after the handler runs, so
                // the switch to the form appears without an explicit StateHasChanged.
                painel.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbrirFormularioNovo));
                painel.AddComponentParameter(10, "StartIcon", Icons.Material.Filled.Add);
                painel.AddComponentParameter(11, "ChildContent", Texto("Novo Planejamento"));
                painel.CloseComponent();

                painel.CloseElement();

                painel.OpenComponent<MudGrid>(12);
                painel.AddComponentParameter(13, "ChildContent", (RenderFragment)(grid =>
                {
                    // The column widths 2 + 5 + 5 fill the 12-column MudGrid row on medium
                    // screens. On small screens AdicionarItem gives each field the full 12
                    // columns, so they stack.
                    AdicionarItem(grid, 0, 2, item => CampoTexto(item, "Código", filtro.Codigo, v => filtro.Codigo = v, placeholder: "Ex: 001", denso: true));
                    AdicionarItem(grid, 1, 5, item => CampoTexto(item, "Nome do Planejamento", filtro.Nome, v => filtro.Nome = v, placeholder: "Digite o nome...", denso: true));
                    AdicionarItem(grid, 2, 5, item => CampoTexto(item, "Projeto", filtro.Projeto, v => filtro.Projeto = v, placeholder: "Nome do Projeto...", denso: true));
                }));
                painel.CloseComponent();

                painel.OpenElement(14, "div");
                painel.AddAttribute(15, "class", "mt-4 d-flex gap-2");

                painel.OpenComponent<MudButton>(16);
                painel.AddComponentParameter(17, "Color", Color.Primary);
                painel.AddComponentParameter(18, "Variant", Variant.Filled);
                // The search only runs on click. Typing in the filter fields just updates filtro
                // through the ValueChanged callbacks.
                painel.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PesquisarAsync));
                painel.AddComponentParameter(20, "ChildContent", Texto("Consultar"));
                painel.CloseComponent();

                painel.OpenComponent<MudButton>(21);
                painel.AddComponentParameter(22, "Color", Color.Secondary);
                painel.AddComponentParameter(23, "Variant", Variant.Outlined);
                // Clears the filter and reloads the unfiltered list in one step.
                painel.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LimparFiltros));
                painel.AddComponentParameter(25, "ChildContent", Texto("Limpar Tudo"));
                painel.CloseComponent();

                painel.CloseElement();
            }));
            builder.CloseComponent();
        }

        // Grid com os planejamentos encontrados
        private void RenderizarTabela(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<Planejamento>>(0);
            // The table receives the list reference itself, and MudTablePager pages through it on
            // the client.
            builder.AddComponentParameter(1, "Items", Planejamentos);
            builder.AddComponentParameter(2, "Hover", true);
            builder.AddComponentParameter(3, "Striped", true);
            builder.AddComponentParameter(4, "Elevation", 3);
            // A null list means a load has not finished yet, which shows the table's loading
            // indicator instead of the empty message.
            builder.AddComponentParameter(5, "Loading", Planejamentos == null);
            builder.AddComponentParameter(6, "HeaderContent", (RenderFragment)(cabecalho =>
            {
                AdicionarCabecalho(cabecalho, 0, "Código");
                AdicionarCabecalho(cabecalho, 1, "Nome");
                AdicionarCabecalho(cabecalho, 2, "Projeto");
                AdicionarCabecalho(cabecalho, 3, "Início");
                AdicionarCabecalho(cabecalho, 4, "Término");
                AdicionarCabecalho(cabecalho, 5, "Ações", "width:180px;");
            }));
            // RowTemplate is called once per item: context is that row's Planejamento and the
            // inner lambda draws its cells.
            builder.AddComponentParameter(7, "RowTemplate", (RenderFragment<Planejamento>)(context => linha =>
            {
                AdicionarCelula(linha, 0, "Código", c => c.AddContent(0, context.Codigo));
                AdicionarCelula(linha, 1, "Nome", c =>
                {
                    c.OpenElement(0, "strong");
                    c.AddContent(1, context.Nome);
                    c.CloseElement();
                });
                // The null-conditional access yields null when the navigation property is not
                // loaded, and AddContent renders nothing for null, so the cell stays blank.
                AdicionarCelula(linha, 2, "Projeto", c => c.AddContent(0, context.Projeto?.Nome));
                // Missing dates show "-". A present date is formatted day/month/year with
                // two-digit day and month, so day 5 of month 3 shows as 05/03 followed by the
                // year.
                AdicionarCelula(linha, 3, "Início", c => c.AddContent(0, context.DataInicio?.ToString("dd/MM/yyyy") ?? "-"));
                AdicionarCelula(linha, 4, "Término", c => c.AddContent(0, context.DataTermino?.ToString("dd/MM/yyyy") ?? "-"));
                // The actions cell passes no label, so AdicionarCelula leaves out DataLabel for
                // this column.
                AdicionarCelula(linha, 5, null, c =>
                {
                    c.OpenComponent<MudButton>(0);
                    c.AddComponentParameter(1, "Color", Color.Warning);
                    c.AddComponentParameter(2, "Size", Size.Small);
                    c.AddComponentParameter(3, "Variant", Variant.Filled);
                    // Each lambda captures its own row's context, so every Editar button opens the
                    // record of the row it sits on.
                    c.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(context)));
                    c.AddComponentParameter(5, "Class", "mr-1");
                    c.AddComponentParameter(6, "ChildContent", Texto("Editar"));
                    c.CloseComponent();

                    c.OpenComponent<MudIconButton>(7);
                    c.AddComponentParameter(8, "Icon", Icons.Material.Filled.Delete);
                    c.AddComponentParameter(9, "Color", Color.Error);
                    c.AddComponentParameter(10, "Size", Size.Small);
                    // Deletion goes through the relationship check and confirmation in
                    // PrepararExclusaoAsync rather than removing the record directly.
                    c.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrepararExclusaoAsync(context)));
                    c.CloseComponent();
                });
            }));
            builder.AddComponentParameter(8, "NoRecordsContent", (RenderFragment)(vazio =>
            {
                vazio.OpenComponent<MudText>(0);
                vazio.AddComponentParameter(1, "ChildContent", Texto("Nenhum planejamento encontrado."));
                vazio.CloseComponent();
            }));
            builder.AddComponentParameter(9, "PagerContent", (RenderFragment)(paginacao =>
            {
                paginacao.OpenComponent<MudTablePager>(0);
                paginacao.AddComponentParameter(1, "HideRowsPerPage", true);
                paginacao.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Formulário de cadastro e edição
        private void RenderizarFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", "pa-6 mb-6");
            builder.AddComponentParameter(2, "Elevation", 3);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(painel =>
            {
                painel.OpenComponent<MudText>(0);
                painel.AddComponentParameter(1, "Typo", Typo.h5);
                painel.AddComponentParameter(2, "Class", "mb-4");
                // An Id of 0 marks a record not yet saved. SalvarAsync uses the same test to
                // choose between the create and edit paths.
                painel.AddComponentParameter(3, "ChildContent", Texto(planejamentoAtual.Id == 0 ? "Novo Planejamento" : "Editar Planejamento"));
                painel.CloseComponent();

                // EditForm builds an EditContext around planejamentoAtual and calls SalvarAsync
                // only when validation passes on submit.
                painel.OpenComponent<EditForm>(4);
                painel.AddComponentParameter(5, "Model", planejamentoAtual);
                painel.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SalvarAsync));
                painel.AddComponentParameter(7, "ChildContent", (RenderFragment<EditContext>)(contexto => form =>
                {
                    // Registers data-annotation validation on the form's EditContext, so
                    // attributes on the model's properties, if present, can block OnValidSubmit.
                    form.OpenComponent<DataAnnotationsValidator>(0);
                    form.CloseComponent();

                    form.OpenComponent<MudCard>(1);
                    form.AddComponentParameter(2, "Class", "mb-4");
                    form.AddComponentParameter(3, "Elevation", 1);
                    form.AddComponentParameter(4, "ChildContent", (RenderFragment)(cartao =>
                    {
                        cartao.OpenComponent<MudCardHeader>(0);
                        cartao.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(cabecalho =>
                        {
                            cabecalho.OpenComponent<MudText>(0);
                            cabecalho.AddComponentParameter(1, "Typo", Typo.subtitle1);
                            cabecalho.AddComponentParameter(2, "Color", Color.Primary);
                            cabecalho.AddComponentParameter(3, "ChildContent", Marcacao("<strong>Dados do Planejamento</strong>"));
                            cabecalho.CloseComponent();
                        }));
                        cartao.CloseComponent();

                        cartao.OpenComponent<MudCardContent>(2);
                        cartao.AddComponentParameter(3, "ChildContent", (RenderFragment)(conteudo =>
                        {
                            conteudo.OpenComponent<MudGrid>(0);
                            conteudo.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
                            {
                                // Code is read-only. For new records it comes from
                                // GerarProximoCodigoAsync, and for edits it is copied from the
                                // selected row.
                                AdicionarItem(grid, 0, 3, item => CampoTexto(item, "Código", planejamentoAtual.Codigo, v => planejamentoAtual.Codigo = v, somenteLeitura: true));
                                // The method group fits the RenderFragment signature (one
                                // RenderTreeBuilder argument, no result), so it can be passed as
                                // the item's content directly.
                                AdicionarItem(grid, 1, 9, RenderizarSelecaoProjeto);
                                // A null md leaves out the md parameter, so the name field spans
                                // the full row at every size.
                                AdicionarItem(grid, 2, null, item => CampoTexto(item, "Nome do Planejamento", planejamentoAtual.Nome, v => planejamentoAtual.Nome = v, placeholder: "Ex: Infraestrutura de Rede", tamanhoMaximo: 250));
                                // The two date pickers take 6 columns each and share one row on
                                // medium screens.
                                AdicionarItem(grid, 3, 6, item => CampoData(item, "Data de Início", planejamentoAtual.DataInicio, v => planejamentoAtual.DataInicio = v));
                                AdicionarItem(grid, 4, 6, item => CampoData(item, "Data de Término", planejamentoAtual.DataTermino, v => planejamentoAtual.DataTermino = v));
                            }));
                            conteudo.CloseComponent();
                        }));
                        cartao.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenElement(5, "div");
                    form.AddAttribute(6, "class", "d-flex gap-2");

                    form.OpenComponent<MudButton>(7);
                    // A submit-type button makes EditForm validate first, then invoke
                    // OnValidSubmit. That is why this button has no OnClick.
                    form.AddComponentParameter(8, "ButtonType", ButtonType.Submit);
                    form.AddComponentParameter(9, "Color", Color.Primary);
                    form.AddComponentParameter(10, "Variant", Variant.Filled);
                    form.AddComponentParameter(11, "Size", Size.Large);
                    form.AddComponentParameter(12, "ChildContent", Texto("Salvar"));
                    form.CloseComponent();

                    form.OpenComponent<MudButton>(13);
                    form.AddComponentParameter(14, "Color", Color.Default);
                    form.AddComponentParameter(15, "Variant", Variant.Outlined);
                    form.AddComponentParameter(16, "Size", Size.Large);
                    // Cancelling only switches the view. The discarded planejamentoAtual is
                    // replaced the next time the form opens, and the grid's objects were never
                    // changed.
                    form.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEdicao));
                    form.AddComponentParameter(18, "ChildContent", Texto("Cancelar"));
                    form.CloseComponent();

                    form.CloseElement();
                }));
                painel.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Caixa de seleção do projeto vinculado
        private void RenderizarSelecaoProjeto(RenderTreeBuilder builder)
        {
            // Binds to ProjetoId with an explicit Value and ValueChanged pair, the same way
            // @bind-Value works in Razor markup.
            builder.OpenComponent<MudSelect<int>>(0);
            builder.AddComponentParameter(1, "Label", "Projeto Vinculado");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Value", planejamentoAtual.ProjetoId);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, v => planejamentoAtual.ProjetoId = v));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(opcoes =>
            {
                // Value 0 is the placeholder option. SalvarAsync rejects a ProjetoId of 0, so
                // saving requires a real project choice.
                AdicionarOpcao(opcoes, 0, 0, "-- Selecione um Projeto --");
                if (ProjetosDisponiveis != null)
                {
                    foreach (var proj in ProjetosDisponiveis)
                    {
                        // Every option in the loop shares sequence 1, which is how repeated
                        // content is numbered. The label joins code and name, so code 010 with
                        // name Sede shows as "010 - Sede".
                        AdicionarOpcao(opcoes, 1, proj.Id, proj.Codigo + " - " + proj.Nome);
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one MudSelectItem per value inside its own region, so callers only pick a sequence
        /// number for the outer position.
        /// </summary>
        private static void AdicionarOpcao(RenderTreeBuilder builder, int sequencia, int valor, string texto)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudSelectItem<int>>(0);
            builder.AddComponentParameter(1, "Value", valor);
            builder.AddComponentParameter(2, "ChildContent", Texto(texto));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// xs is always 12, so each field fills the row on small screens. md is optional and only
        /// set when a column width for medium screens is given.
        /// </summary>
        private static void AdicionarItem(RenderTreeBuilder builder, int sequencia, int? md, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            if (md.HasValue)
            {
                // Leaving the parameter out when md is null keeps MudItem's own default rather
                // than sending an explicit value.
                builder.AddComponentParameter(2, "md", md.Value);
            }
            builder.AddComponentParameter(3, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Header cell helper. Only the actions column passes a style, which fixes its width at
        /// 180px.
        /// </summary>
        private static void AdicionarCabecalho(RenderTreeBuilder builder, int sequencia, string texto, string? estilo = null)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTh>(0);
            if (estilo != null)
            {
                builder.AddComponentParameter(1, "Style", estilo);
            }
            builder.AddComponentParameter(2, "ChildContent", Texto(texto));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// When a label is given it becomes DataLabel, which MudTable shows beside the cell value
        /// in its stacked small-screen layout.
        /// </summary>
        private static void AdicionarCelula(RenderTreeBuilder builder, int sequencia, string? rotulo, RenderFragment conteudo)
        {
            builder.OpenRegion(sequencia);
            builder.OpenComponent<MudTd>(0);
            if (rotulo != null)
            {
                builder.AddComponentParameter(1, "DataLabel", rotulo);
            }
            builder.AddComponentParameter(2, "ChildContent", conteudo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared text field for the filter and the form. It passes valor one-way and writes
        /// changes back through atribuir, which sets the field on filtro or planejamentoAtual. Each
        /// optional parameter has a fixed sequence number, so diffing stays stable whichever flags
        /// a call site uses.
        /// </summary>
        private void CampoTexto(RenderTreeBuilder builder, string label, string valor, Action<string> atribuir,
            string? placeholder = null, bool denso = false, bool somenteLeitura = false, int? tamanhoMaximo = null)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            if (denso)
            {
                builder.AddComponentParameter(3, "Margin", Margin.Dense);
            }
            if (placeholder != null)
            {
                builder.AddComponentParameter(4, "Placeholder", placeholder);
            }
            if (somenteLeitura)
            {
                builder.AddComponentParameter(5, "ReadOnly", true);
            }
            if (tamanhoMaximo.HasValue)
            {
                builder.AddComponentParameter(6, "MaxLength", tamanhoMaximo.Value);
            }
            builder.AddComponentParameter(7, "Value", valor);
            // The callback is bound to this page, so each change re-renders the page with the new
            // value passed back in through valor.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, atribuir));
            builder.CloseComponent();
        }

        /// <summary>
        /// Date counterpart of CampoTexto. It binds a nullable DateTime through Date and
        /// DateChanged, so clearing the picker stores null.
        /// </summary>
        private void CampoData(RenderTreeBuilder builder, string label, DateTime? valor, Action<DateTime?> atribuir)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "DateFormat", "dd/MM/yyyy");
            builder.AddComponentParameter(4, "Date", valor);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, atribuir));
            builder.CloseComponent();
        }

        /// <summary>
        /// The list loads first and the project options second. The page normally re-renders when
        /// this task completes, so the table may stay in its loading state until both calls finish.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ObterAsync();

            // Carrega apenas projetos ativos para a caixa de seleção do planejamento
            ProjetosDisponiveis = await ProjetoService.BuscarFiltradoAsync("", "", "Ativos");
        }

        // Obtém a lista inicial com os planejamentos
        private async Task ObterAsync()
        {
            // Replaces the grid data with the unfiltered list. It is used at startup, after
            // clearing the filter, after saving and after deleting.
            Planejamentos = await PlanejamentoService.ObterAsync();
        }

        // Executa a pesquisa com base nos filtros informados
        private async Task PesquisarAsync()
        {
            // Replaces the grid data with the service's result for the three filter values as
            // currently typed.
            Planejamentos = await PlanejamentoService.BuscarFiltradoAsync(filtro.Codigo, filtro.Nome, filtro.Projeto);
        }

        // Limpa os campos do filtro e atualiza a grid
        private async Task LimparFiltros()
        {
            // A new filter instance resets all three inputs, which redraw empty because their
            // values are read from filtro on each render.
            filtro = new FiltroPlanejamento();
            await ObterAsync();
        }

        // Alterna para o formulário de cadastro limpo
        private async Task AbrirFormularioNovo()
        {
            // A fresh instance, so the form title and SalvarAsync treat it as new while its Id
            // stays 0.
            planejamentoAtual = new Planejamento();

            // Gera o código automático usando o seu Service
            planejamentoAtual.Codigo = await PlanejamentoService.GerarProximoCodigoAsync();

            // Dates default to today through three calendar months ahead.
            planejamentoAtual.DataInicio = DateTime.Today;
            // AddMonths clamps to the last valid day, so a start on the 31st ends on the 30th when
            // the target month has only 30 days.
            planejamentoAtual.DataTermino = DateTime.Today.AddMonths(3);

            visaoAtual = VisaoAtiva.Cadastro;
        }

        // Carrega os dados de um planejamento existente na grid para edição
        private void Editar(Planejamento planejamentoSelecionado)
        {
            // Copies the editable fields into a new instance instead of using the grid row, so
            // unsaved edits or a cancel leave the listed record unchanged.
            planejamentoAtual = new Planejamento
            {
                Id = planejamentoSelecionado.Id,
                Codigo = planejamentoSelecionado.Codigo,
                Nome = planejamentoSelecionado.Nome,
                ProjetoId = planejamentoSelecionado.ProjetoId, // 👈 Relacionamento carregado aqui
                DataInicio = planejamentoSelecionado.DataInicio,
                DataTermino = planejamentoSelecionado.DataTermino
            };
            // The form title reads "Editar" here because the copied Id is non-zero.
            visaoAtual = VisaoAtiva.Cadastro;
        }

        // Retorna para a consulta
        private void CancelarEdicao()
        {
            // Returns to the grid without reloading. Nothing was saved, so the current list is
            // still valid.
            visaoAtual = VisaoAtiva.Consulta;
        }

        /// <summary>
        /// Runs only after EditForm validation passes. It checks the project, builds the command
        /// from the form model and saves, then returns to a refreshed grid.
        /// </summary>
        private async Task SalvarAsync()
        {
            // Validação rápida antes de salvar
            if (planejamentoAtual.ProjetoId == 0)
            {
                // Returning early keeps the user on the form with their entries intact.
                Snackbar.Add("Por favor, selecione um projeto válido.", Severity.Error);
                return;
            }

            // Captured before the save call, so the sync decision and the success message both
            // reflect whether the record was new when the user submitted.
            bool isNovoRegistro = planejamentoAtual.Id == 0;

            // 1. Tratamento das tarefas do planejamento em memória
            var tarefasCommand = planejamentoAtual.Tarefas.Select(t => new SalvarTarefaPlanejamentoCommand(
                t.Id,
                t.PlanejamentoId,
                t.TarefaProjetoId,
                t.DataInicio,
                t.DataTermino,
                t.DuracaoDias,
                t.ValorDiarioPlanejado
            )).ToList();

            // 2. Fabrica o Command garantindo a tipagem correta dos campos
            var command = new SalvarPlanejamentoCommand(
                Id: planejamentoAtual.Id,
                Codigo: planejamentoAtual.Codigo,
                Nome: planejamentoAtual.Nome,
                ProjetoId: planejamentoAtual.ProjetoId,
                DataInicio: planejamentoAtual.DataInicio,
                DataTermino: planejamentoAtual.DataTermino,
                Tarefas: tarefasCommand
            );

            // 3. Salva na base
            await PlanejamentoService.SalvarAsync(command);

            // 4. Sincronização automática: só executa se for um novo registro
            if (isNovoRegistro)
            {
                // Only new records trigger this extra call. Edits skip it.
                await PlanejamentoService.SincronizarEAPAsync(planejamentoAtual.Id);
            }

            // The view switch and reload happen only after the save and sync calls return, so the
            // grid shows the stored data.
            visaoAtual = VisaoAtiva.Consulta;
            await ObterAsync();

            // The message text follows the flag captured before saving.
            Snackbar.Add(
                isNovoRegistro ? "Planejamento cadastrado com sucesso!" : "Planejamento editado com sucesso!",
                Severity.Success
            );
        }

        // Excluir planejamento passando pela trava de segurança
        private async Task PrepararExclusaoAsync(Planejamento planejamentoSelecionado)
        {
            // Verifica se o planejamento possui relacionamentos antes de prosseguir
            bool temMovimentacoesFinanceiras = await PlanejamentoService.PossuiRelacionamentosAsync(planejamentoSelecionado.Id);

            // If related records exist, an informational box with a single button is shown and the
            // method returns, so no confirmation dialog appears and nothing is deleted.
            if (temMovimentacoesFinanceiras)
            {
                await DialogService.ShowMessageBoxAsync(
                    "Exclusão Bloqueada",
                    $"O planejamento '{planejamentoSelecionado.Nome}' não pode ser excluído pois possui lançamentos financeiros associados.\n\n" +
                    "Dica: Verifique se há dependências atreladas a este registro antes de tentar excluí-lo.",
                    yesText: "Entendi");
                return;
            }

            // Caixa de confirmação padrão do sistema
            var result = await DialogService.ShowMessageBoxAsync(
                "Confirmar Exclusão",
                $"Tem certeza que deseja excluir permanentemente o planejamento '{planejamentoSelecionado.Nome}'?",
                yesText: "Sim, Excluir",
                cancelText: "Cancelar");

            // ShowMessageBoxAsync returns a nullable bool, and closing the dialog without choosing
            // gives null. The explicit == true deletes only when "Sim, Excluir" was clicked.
            if (result == true)
            {
                // The grid's own row object is passed to the service.
                await PlanejamentoService.RemoverAsync(planejamentoSelecionado);
                Snackbar.Add("Planejamento excluído com sucesso!", Severity.Success);
                // Reloading after removal drops the deleted row from the grid.
                await ObterAsync();
            }
        }
    }
}
