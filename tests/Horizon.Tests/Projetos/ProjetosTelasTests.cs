/*
 * Uses the Projetos pages through bUnit: the project registry, EAP, plans, schedule, performance
 * analysis, financial association and units of measure. Each test first checks that one mistake is
 * refused or has no effect. Every test instance owns a new CenarioProjetos, which creates the
 * bUnit context, registers the services, renders MudBlazor's providers and seeds projects, plans
 * and titles on demand; the instance is disposed through IAsyncLifetime. Selects and dates are set
 * by invoking the components' change callbacks directly. Waits use the longer Espera timeout.
 */
using AngleSharp.Dom;
using Bunit;
using Horizon.Application.DTOs.Projetos;
using Horizon.Application.Interfaces.Repositories.Projetos;
using Horizon.Application.Services.Projetos;
using Horizon.Blazor.Components.Pages.Projetos;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Projetos;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Horizon.Tests.Projetos;

/// <summary>
/// The Projetos screens used as a user would, each with one harmless mistake it checks for.
/// </summary>
public class ProjetosTelasTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit creates one class instance per test, so each test gets its own scenario and database.
    /// </summary>
    private readonly CenarioProjetos c = new();

    public Task InitializeAsync() => Task.CompletedTask;
    public Task DisposeAsync() => c.DisposeAsync().AsTask();

    [Fact]
    public void Projeto_e_cadastrado_e_com_planejamento_nao_se_exclui()
    {
        var tela = c.Ctx.Render<ProjetoPage>();
        c.Clicar(tela, "Novo Projeto");
        // Waits until the form's title reads "Novo Projeto".
        tela.WaitForAssertion(() => Assert.Contains("Novo Projeto", tela.Find("h5").TextContent), CenarioProjetos.Espera);

        // Without a name the form does not submit: it stays open and nothing is stored.
        c.Clicar(tela, "Salvar");
        Assert.Contains("Novo Projeto", tela.Find("h5").TextContent);
        using (var db = c.Fabrica.CreateDbContext()) Assert.Empty(db.Projetos);

        // "Valor Estimado" is typed as text and stored as 5000.
        c.Digitar(tela, "Nome do Projeto", "Reforma da Sede");
        c.Digitar(tela, "Valor Estimado", "5000");
        c.Clicar(tela, "Salvar");
        c.Aviso("Projeto cadastrado com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("Reforma da Sede", tela.Find("tbody").TextContent), CenarioProjetos.Espera);
        using (var db = c.Fabrica.CreateDbContext())
        {
            var projeto = db.Projetos.Single();
            // The first project receives code "001" and starts active.
            Assert.Equal(("001", 5000m, true), (projeto.Codigo, projeto.ValorEstimado, projeto.Ativo));
        }

        // A project with a plan is not deleted: the page says why.
        int projetoId;
        using (var db = c.Fabrica.CreateDbContext()) projetoId = db.Projetos.Single().Id;
        // The plan is added through the service, and .Wait() blocks because the test is
        // synchronous.
        c.Planejamento(projetoId, "Plano da Sede", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(9)).Wait();
        // Clicks the last icon button of the rows, which leads to the refusal dialog.
        tela.Agir(() => tela.FindAll("tbody tr button.mud-icon-button").Last().Click());
        c.Dialogos.WaitForAssertion(() => Assert.Contains("não pode ser excluído pois possui planejamentos", c.Dialogos.Markup), CenarioProjetos.Espera);
        c.ClicarNoDialogo("Entendi");
        using (var db = c.Fabrica.CreateDbContext()) Assert.Single(db.Projetos);
    }

    [Fact]
    public void Eap_soma_as_tarefas_analiticas_e_exige_unidade()
    {
        // A project without tasks, so its EAP starts empty.
        var projeto = c.Projeto(comTarefas: false);
        var tela = c.Ctx.Render<EstruturaProjetoPage>();
        // The click is retried until the button has rendered, because Clicar throws while no such
        // button exists.
        tela.WaitForAssertion(() => c.Clicar(tela, "Montar EAP"), CenarioProjetos.Espera);

        // Group "1" is saved first with the form's default type, with no quantity or unit.
        c.Digitar(tela, "Máscara (Ex: 1.1.1)", "1");
        c.Digitar(tela, "Descrição", "Fundação");
        c.Clicar(tela, "Salvar Tarefa");
        c.Aviso("Tarefa salva e EAP recalculada!");

        c.Escolher(tela, "Tipo de Tarefa", "Analítica");
        c.Digitar(tela, "Máscara (Ex: 1.1.1)", "1.1");
        c.Digitar(tela, "Descrição", "Escavação");
        c.Digitar(tela, "Quantidade", "10");
        c.Digitar(tela, "Valor Unit. (R$)", "30");
        c.Clicar(tela, "Salvar Tarefa");
        // The analytic task without a unit is refused, so only the group is stored.
        c.Aviso("Tarefas analíticas exigem uma unidade de medida.");
        using (var db = c.Fabrica.CreateDbContext()) Assert.Single(db.TarefasProjeto);

        // Cast to int? because Escolher looks up MudSelect<int?>; the unit select is found only
        // when the type matches.
        c.Escolher(tela, "Unidade de Medida", (int?)c.Unidade("m2"));
        c.Clicar(tela, "Salvar Tarefa");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count), CenarioProjetos.Espera);
        var linhas = tela.FindAll("tbody tr").Select(l => l.TextContent).ToList();
        // 1.1 is 10 × 30 = 300, and the parent row "1" carries the same sum.
        Assert.Contains("R$ 300,00", linhas[0]);
        Assert.Contains("m2", linhas[1]);
        Assert.Contains("R$ 300,00", linhas[1]);
        using var banco = c.Fabrica.CreateDbContext();
        // Saving recalculates the project's estimated value to the sum of its tasks, 300.
        Assert.Equal(300m, banco.Projetos.Find(projeto)!.ValorEstimado);
    }

    [Fact]
    public void Planejamento_novo_recebe_a_eap_do_projeto_com_as_suas_datas()
    {
        var projeto = c.Projeto();
        var tela = c.Ctx.Render<PlanejamentoPage>();
        c.Clicar(tela, "Novo Planejamento");
        c.Digitar(tela, "Nome do Planejamento", "Cronograma 2026");
        c.Data(tela, "Data de Início", CenarioProjetos.Inicio);
        c.Data(tela, "Data de Término", CenarioProjetos.Inicio.AddDays(9));

        c.Clicar(tela, "Salvar");
        // Saving without a project is refused with a warning.
        c.Aviso("Por favor, selecione um projeto válido.");

        // Project ids are int, so this finds the MudSelect<int> labelled "Projeto Vinculado".
        c.Escolher(tela, "Projeto Vinculado", projeto);
        c.Clicar(tela, "Salvar");
        c.Aviso("Planejamento cadastrado com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("Cronograma 2026", tela.Find("tbody").TextContent), CenarioProjetos.Espera);

        using var db = c.Fabrica.CreateDbContext();
        var plano = db.Planejamentos.Include(p => p.Tarefas).Single();
        // All five EAP tasks are copied into the plan, each taking the plan's start and end dates.
        Assert.Equal(5, plano.Tarefas.Count);
        Assert.All(plano.Tarefas, t => Assert.Equal((CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(9)), (t.DataInicio, t.DataTermino)));
    }

    [Fact]
    public void Cronograma_ajusta_as_datas_de_uma_tarefa_e_do_seu_grupo()
    {
        // A 30-day plan running from 02/03 to 31/03.
        c.Planejamento(c.Projeto(), "Cronograma 2026", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(29)).Wait();
        var tela = c.Ctx.Render<EstruturaPlanejamentoPage>();
        tela.WaitForAssertion(() => c.Clicar(tela, "Montar Cronograma"), CenarioProjetos.Espera);
        tela.WaitForAssertion(() => Assert.Equal(5, tela.FindAll("tbody tr").Count), CenarioProjetos.Espera);

        // Opens the date editor through the first button of the Escavação row.
        tela.Agir(() => tela.FindAll("tbody tr").First(l => l.TextContent.Contains("Escavação")).QuerySelector("button")!.Click());
        c.Data(tela, "Data de Início", new DateTime(2026, 3, 10));
        // An end date before the start date is refused.
        c.Data(tela, "Data de Término", new DateTime(2026, 3, 5));
        c.Clicar(tela, "Salvar Datas");
        c.Aviso("A data de término não pode ser anterior à data de início.");

        c.Data(tela, "Data de Término", new DateTime(2026, 3, 12));
        c.Clicar(tela, "Salvar Datas");
        c.Aviso("Datas ajustadas e tarefas sintéticas recalculadas!");
        tela.WaitForAssertion(() => Assert.Contains("10/03/2026", tela.FindAll("tbody tr").First(l => l.TextContent.Contains("Escavação")).TextContent), CenarioProjetos.Espera);
        // Group "1" now runs from its earliest to its latest child: 1.1 from the 10th, 1.2 to the plan's end.
        var grupo = tela.FindAll("tbody tr").First(l => l.TextContent.Contains("Fundação")).TextContent;
        Assert.Contains("02/03/2026", grupo);
        Assert.Contains("31/03/2026", grupo);
        // 10/03 to 12/03 counts both ends: 3 days.
        Assert.Contains("3 dias", tela.FindAll("tbody tr").First(l => l.TextContent.Contains("Escavação")).TextContent);
    }

    [Fact]
    public void Analise_de_desempenho_mostra_planejado_despesa_e_receita_acumulados()
    {
        var projeto = c.Projeto();
        // A five-day plan running from 02/03 to 06/03.
        var plano = c.Planejamento(projeto, "Cronograma 2026", CenarioProjetos.Inicio, CenarioProjetos.Inicio.AddDays(4)).Result;
        var (pagar, receber) = c.Titulos(CenarioProjetos.Inicio.AddDays(1));
        var associacoes = c.Servico<AssociacaoFinanceiraService>();
        // 120 of the payable goes to 1.1 and 450 of the receivable goes to 1.2, both due on 03/03.
        associacoes.AssociarParcelaPagarAsync(new(0, c.Tarefa("1.1"), pagar, 120m)).Wait();
        associacoes.AssociarParcelaReceberAsync(new(0, c.Tarefa("1.2"), receber, 450m)).Wait();

        var tela = c.Ctx.Render<AnaliseDesempenhoPage>();
        // Nothing chosen: the button stays disabled.
        var botao = tela.FindAll("button").First(b => b.TextContent.Contains("Gerar Dashboard"));
        Assert.True(botao.HasAttribute("disabled"));

        // The select is set once it has rendered, retried until then.
        tela.WaitForAssertion(() => c.Escolher(tela, "Planejamento", plano), CenarioProjetos.Espera);
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Contains("Gerar Dashboard")).Click());
        tela.WaitForAssertion(() => Assert.Contains("5 dias analisados", tela.Markup), CenarioProjetos.Espera);

        // Analytic tasks: 300 + 200 + 100 over five days = 120 a day, 600 in all.
        Assert.Contains("R$ 600,00", tela.Markup);
        Assert.Contains("R$ 120,00", tela.Markup);
        Assert.Contains("R$ 450,00", tela.Markup);
        // 330 is the receipt of 450 less the expense of 120.
        Assert.Contains("R$ 330,00", tela.Markup);
        // The last row is the last day, with the accumulated 600 planned and 120 spent.
        var ultimo = tela.FindAll("tbody tr").Last().TextContent;
        Assert.Contains("600,00", ultimo);
        Assert.Contains("120,00", ultimo);
    }

    [Fact]
    public void Associacao_vincula_uma_parcela_a_tarefa_ate_ao_seu_saldo()
    {
        c.Projeto();
        // A single instalment of 1,000 to pay and one to receive.
        c.Titulos(CenarioProjetos.Inicio, 1000m);
        var tela = c.Ctx.Render<AssociacaoFinanceiraPage>();
        tela.WaitForAssertion(() => c.Clicar(tela, "Ver Tarefas"), CenarioProjetos.Espera);
        tela.WaitForAssertion(() => Assert.Contains("Escavação", tela.Markup), CenarioProjetos.Espera);
        tela.Agir(() => tela.FindAll("tbody tr").First(l => l.TextContent.Contains("Escavação")).QuerySelector("button")!.Click());

        tela.WaitForAssertion(() => c.Clicar(tela, "+ Vincular Parcela"), CenarioProjetos.Espera);
        c.Dialogos.WaitForAssertion(() => Assert.Contains("Pesquisar", c.Dialogos.Markup), CenarioProjetos.Espera);
        // The search is by the seeded creditor's name.
        c.Digitar(c.Dialogos, "Código do Título ou Nome da Pessoa", "Credor");
        c.ClicarNoDialogo("Pesquisar");
        c.ClicarNoDialogo("Vincular");

        // 1,200 exceeds the instalment's 1,000, so it is refused.
        c.Digitar(c.Dialogos, "Valor a Associar (R$)", "1200");
        c.ClicarNoDialogo("Confirmar Vínculo");
        c.Aviso("Erro: O valor desejado ultrapassa o saldo disponível nesta parcela.");

        c.Digitar(c.Dialogos, "Valor a Associar (R$)", "250");
        c.ClicarNoDialogo("Confirmar Vínculo");
        c.Aviso("Vínculo financeiro salvo com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("R$ 250,00", tela.Markup), CenarioProjetos.Espera);
        using var db = c.Fabrica.CreateDbContext();
        var associacao = db.AssociacoesTarefasPagar.Single();
        // The link is stored on Escavação (1.1) with 250.
        Assert.Equal((c.Tarefa("1.1"), 250m), (associacao.TarefaProjetoId, associacao.ValorAssociado));
    }

    [Fact]
    public async Task Unidade_e_cadastrada_e_a_que_esta_em_uso_nao_se_exclui()
    {
        c.Projeto();
        var tela = c.Ctx.Render<UnidadeMedidaPage>();
        c.Clicar(tela, "Nova Unidade");
        c.Digitar(tela, "Sigla (Código)", "cx");
        c.Digitar(tela, "Descrição", "Caixa");
        c.Clicar(tela, "Salvar");
        c.Aviso("Unidade cadastrada com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains(tela.FindAll("tbody tr"), l => l.TextContent.Contains("Caixa")), CenarioProjetos.Espera);

        // "m2" measures the project's tasks.
        tela.Agir(() => tela.FindAll("tbody tr").First(l => l.QuerySelector("td")!.TextContent.Trim() == "m2").QuerySelector("button.mud-icon-button")!.Click());
        c.ClicarNoDialogo("Sim, Excluir");
        c.Aviso("Não é possível excluir esta unidade pois ela já está em uso em outras partes do sistema.");
        using var db = c.Fabrica.CreateDbContext();
        Assert.True(db.UnidadesMedida.Any(u => u.Codigo == "m2"));
        Assert.True(db.UnidadesMedida.Any(u => u.Codigo == "cx" && u.Descricao == "Caixa" && u.Ativo));
        var unidades = c.Servico<IUnidadeMedidaRepository>();
        // The repository confirms the refusal: "m2" has relations and the new "cx" has none.
        Assert.True(await unidades.PossuiRelacionamentosAsync(c.Unidade("m2")));
        Assert.False(await unidades.PossuiRelacionamentosAsync(c.Unidade("cx")));
    }
}

/// <summary>
/// Shared by the Projetos tests: the program's services on a seeded database, MudBlazor's providers,
/// the data the screens start from and the user's gestures.
/// </summary>
internal sealed class CenarioProjetos : IAsyncDisposable
{
    /// <summary>
    /// Start date shared by the seeded projects and plans, 02/03/2026.
    /// </summary>
    public static readonly DateTime Inicio = new(2026, 3, 2);
    /// <summary>How long a wait for the page may take when the whole suite runs at once.</summary>
    public static readonly TimeSpan Espera = TimeSpan.FromSeconds(10);

    public readonly BunitContext Ctx = new();
    public readonly IDbContextFactory<AppDbContext> Fabrica;
    public readonly IRenderedComponent<MudDialogProvider> Dialogos;
    public readonly IRenderedComponent<MudSnackbarProvider> Avisos;

    public CenarioProjetos()
    {
        Ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(Ctx.Services);
        Fabrica = Ctx.Services.Fabrica();
        // The popover provider is rendered but not kept, because Escolher sets values without
        // opening a popover.
        Ctx.Render<MudPopoverProvider>();
        Dialogos = Ctx.Render<MudDialogProvider>();
        Avisos = Ctx.Render<MudSnackbarProvider>();
    }

    public ValueTask DisposeAsync() => Ctx.DisposeAsync();

    public T Servico<T>() where T : notnull => Ctx.Services.GetRequiredService<T>();

    /// <summary>
    /// Id of the first unit with that code.
    /// </summary>
    public int Unidade(string codigo)
    {
        using var db = Fabrica.CreateDbContext();
        return db.UnidadesMedida.First(u => u.Codigo == codigo).Id;
    }

    /// <summary>
    /// Single requires the mask to be unique within the project with that code.
    /// </summary>
    public int Tarefa(string mascara, string projeto = "001")
    {
        using var db = Fabrica.CreateDbContext();
        return db.TarefasProjeto.Single(t => t.Mascara == mascara && t.Projeto!.Codigo == projeto).Id;
    }

    /// <summary>
    /// A project with its EAP: 1 Fundação (1.1 Escavação 10 m2 x 30, 1.2 Concreto 2 m3 x 100) and
    /// 2 Acabamento (2.1 Pintura 5 m2 x 20), 600 in all.
    /// </summary>
    public int Projeto(string codigo = "001", string nome = "Obra Central", bool ativo = true, bool comTarefas = true)
    {
        // Un resolves a unit code to its id, and T builds an analytic task when a unit is given
        // and a synthetic one otherwise, with total = quantity × unit value.
        using var db = Fabrica.CreateDbContext();
        int? Un(string u) => db.UnidadesMedida.First(x => x.Codigo == u).Id;
        TarefaProjeto T(string m, string d, string? u = null, decimal q = 0, decimal v = 0) =>
            new() { Mascara = m, Descricao = d, Tipo = u == null ? "Sintética" : "Analítica", UnidadeMedidaId = u == null ? null : Un(u), Quantidade = q, ValorUnitario = v, ValorTotal = q * v };
        var projeto = new Projeto { Codigo = codigo, Nome = nome, Ativo = ativo, DataInicio = Inicio, DataTermino = Inicio.AddMonths(6) };
        if (comTarefas)
        {
            projeto.ValorEstimado = 600m;
            foreach (var t in new[] { T("1", "Fundação"), T("1.1", "Escavação", "m2", 10, 30), T("1.2", "Concreto", "m3", 2, 100), T("2", "Acabamento"), T("2.1", "Pintura", "m2", 5, 20) })
            {
                // Synthetic totals are set by hand to their children's sums: "1" = 300 + 200 = 500
                // and "2" = 100.
                t.ValorTotal = t.Tipo == "Sintética" ? (t.Mascara == "1" ? 500m : 100m) : t.ValorTotal;
                projeto.Tarefas.Add(t);
            }
        }
        db.Projetos.Add(projeto);
        db.SaveChanges();
        // The id is available after SaveChanges.
        return projeto.Id;
    }

    /// <summary>A plan saved as the page saves it (its tasks come from the project).</summary>
    public async Task<int> Planejamento(int projeto, string nome, DateTime inicio, DateTime fim)
    {
        var servico = Servico<PlanejamentoService>();
        // Saved with the next code from the service and an empty task list. The id is then read
        // back by name, so plan names must be unique.
        await servico.SalvarAsync(new SalvarPlanejamentoCommand(0, await servico.GerarProximoCodigoAsync(), nome, projeto, inicio, fim, new()));
        using var db = Fabrica.CreateDbContext();
        return db.Planejamentos.Single(p => p.Nome == nome).Id;
    }

    /// <summary>
    /// A payable to the seeded creditor and a receivable from the seeded client, each issued on
    /// <paramref name="emissao"/> with one instalment of <paramref name="valor"/>.
    /// </summary>
    public (int Pagar, int Receber) Titulos(DateTime emissao, decimal valor = 1000m, string codigo = "T01")
    {
        // Uses the first holder, the "Recibo" document, the first creditor and the first client.
        // Each instalment falls due on its emission date.
        using var db = Fabrica.CreateDbContext();
        var titular = db.Titularidades.First().Id;
        var documento = db.Documentos.First(d => d.Nome == "Recibo").Id;
        var pagar = new ParcelaTituloPagar
        {
            NumeroParcela = 1, DataVencimento = emissao, ValorParcela = valor,
            TituloPagar = new TituloPagar
            {
                Codigo = codigo, CredorId = db.Credores.First().Id, TitularidadeId = titular, DocumentoId = documento, NumeroDocumento = "NF-1",
                DataEmissao = emissao, DataPrimeiroVencimento = emissao, ValorBruto = valor, ValorLiquido = valor, Observacoes = ""
            }
        };
        var receber = new ParcelaTituloReceber
        {
            NumeroParcela = 1, DataVencimento = emissao, ValorParcela = valor,
            TituloReceber = new TituloReceber
            {
                Codigo = codigo, ClienteId = db.Clientes.First().Id, TitularidadeId = titular, DocumentoId = documento, NumeroDocumento = "NF-2",
                DataEmissao = emissao, DataPrimeiroVencimento = emissao, ValorBruto = valor, ValorLiquido = valor, Observacoes = ""
            }
        };
        db.AddRange(pagar, receber);
        db.SaveChanges();
        // Returns the instalment ids, not the title ids, as the association calls take them.
        return (pagar.Id, receber.Id);
    }

    // ------------------------------------------------------------------
    // What the user does
    // ------------------------------------------------------------------

    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    private static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo) where T : IComponent =>
        tela.FindAll(".mud-input-control").First(c => Rotulo(c) == rotulo);

    public void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor) where T : IComponent
    {
        // Sets the value, then blurs the field, which is found again after the change's render.
        tela.Agir(() => Campo(tela, rotulo).QuerySelector("input, textarea")!.Change(valor));
        tela.Agir(() => Campo(tela, rotulo).QuerySelector("input, textarea")!.Blur());
    }

    public void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    /// <summary>Picks an option of the select labelled <paramref name="rotulo"/>.</summary>
    public void Escolher<TValor>(IRenderedComponent<IComponent> tela, string rotulo, TValor valor)
    {
        // TValor must be the select's exact value type, or no component matches and First throws.
        // ValueChanged is invoked on the renderer's dispatcher.
        var select = tela.FindComponents<MudSelect<TValor>>().First(s => s.Instance.Label == rotulo);
        select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(valor)).Wait();
    }


    /// <summary>Picks a date in the date picker labelled <paramref name="rotulo"/>.</summary>
    public void Data(IRenderedComponent<IComponent> tela, string rotulo, DateTime data)
    {
        // Invokes the picker's DateChanged on the dispatcher, as choosing a day would.
        var picker = tela.FindComponents<MudDatePicker>().First(p => p.Instance.Label == rotulo);
        picker.InvokeAsync(() => picker.Instance.DateChanged.InvokeAsync(data)).Wait();
    }

    public void ClicarNoDialogo(string texto)
    {
        // Waits, up to Espera, for the dialog button to appear before clicking it.
        Dialogos.WaitForAssertion(() => Assert.Contains(Dialogos.FindAll("button"), b => b.TextContent.Trim() == texto), CenarioProjetos.Espera);
        Dialogos.Agir(() => Dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// Waits, up to Espera, for the message to appear in the snackbar's markup.
    /// </summary>
    public void Aviso(string mensagem) => Avisos.WaitForAssertion(() => Assert.Contains(mensagem, Avisos.Markup), CenarioProjetos.Espera);
}
