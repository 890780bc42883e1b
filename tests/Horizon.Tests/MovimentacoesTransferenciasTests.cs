/*
 * Drives the financial-movement and transfer screens through bunit as a user would: it fills
 * fields by their labels, picks rows in search dialogs and confirms removals, then checks the
 * stored rows and the account balances. Each test gets its own context with the program's services
 * on a new seeded SQLite file, plus one bank account added in the constructor. Dialogs and
 * snackbars render in providers kept in fields, so the helpers look for search rows and
 * confirmation buttons there and wait on snackbar text for each outcome. A last test calls the
 * services directly to trace balance changes step by step.
 */
using AngleSharp.Dom;
using Bunit;
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Application.Services.CaixasBanco;
using Horizon.Blazor.Components.Pages.CaixasBanco;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Infra.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace Horizon.Tests;

/// <summary>
/// The /movimentacoes and /transferencias screens, used as a user would, and the balance
/// rules their services rest on. Each test starts from a seeded database with one bank account
/// (1,000.00) of the seeded holder beside the seeded cash accounts.
/// </summary>
public class MovimentacoesTransferenciasTests : IAsyncLifetime
{
    /// <summary>
    /// Must match the seeded holder's name, because both the lookups and the expected row text use
    /// it.
    /// </summary>
    private const string Titular = "Titular Padrão";
    /// <summary>
    /// Identifies the added bank account in SaldoBanco, in the balance query and in the listed row
    /// text.
    /// </summary>
    private const string NumeroContaBanco = "55501";

    private readonly BunitContext ctx = new();
    /// <summary>
    /// Taken from the context's services, so the tests read the same database the screens write to.
    /// </summary>
    private readonly IDbContextFactory<AppDbContext> fabrica;
    private readonly IRenderedComponent<MudDialogProvider> dialogos;
    private readonly IRenderedComponent<MudSnackbarProvider> avisos;

    public MovimentacoesTransferenciasTests()
    {
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        HorizonTestServices.Registrar(ctx.Services);
        fabrica = ctx.Services.Fabrica();
        using (var db = fabrica.CreateDbContext())
        {
            // Bank "001" and the holder are seeded rows. The account starts at 1,000.00 as both
            // initial and current balance, the baseline every expected balance counts from.
            db.ContasBanco.Add(new ContaBanco
            {
                BancoId = db.Bancos.First(b => b.Codigo == "001").Id,
                TitularidadeId = db.Titularidades.First(t => t.Nome == Titular).Id,
                Agencia = "1234", NomeAgencia = "Centro", NumeroConta = NumeroContaBanco,
                SaldoInicial = 1000m, SaldoAtual = 1000m, Ativo = true
            });
            db.SaveChanges();
        }
        // MudBlazor needs this provider rendered before any page that opens a popover, such as a
        // select or menu.
        ctx.Render<MudPopoverProvider>();
        // Search and confirmation dialogs render here, not inside the page, so Pesquisar and
        // ClicarNoDialogo query this component.
        dialogos = ctx.Render<MudDialogProvider>();
        // Snackbar messages render here, and Aviso waits on this component's markup.
        avisos = ctx.Render<MudSnackbarProvider>();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services only dispose asynchronously.
    public Task DisposeAsync() => ctx.DisposeAsync().AsTask();

    // ------------------------------------------------------------------
    // Movimentações
    // ------------------------------------------------------------------

    [Fact]
    public void Movimentacao_com_rateios_e_registada_listada_e_removida()
    {
        var tela = ctx.Render<MovimentacaoFinanceiraPage>();
        // This is a 100.00 income on the bank account, with the plan split and the cost-center
        // split each at 100. The balance goes from 1000 to 1100.
        PreencherMovimentacao(tela, 100m, "EXT-1", "Receita de Aplicação", valorPlano: "100");
        Clicar(tela, "Salvar Movimentação");

        Aviso("Movimentação registada com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("EXT-1", tela.Find("tbody").TextContent));
        // The list holds only the movement just saved, so its first row is that movement.
        var linha = tela.Find("tbody tr").TextContent;
        Assert.Contains("Recibo", linha);
        Assert.Contains(Titular, linha);
        Assert.Contains($"Banco: {NumeroContaBanco}", linha);
        Assert.Contains("+ R$ 100,00", linha);

        using (var db = fabrica.CreateDbContext())
        {
            var mov = db.MovimentacoesFinanceiras.Include(m => m.RateiosPlanos).ThenInclude(r => r.PlanoFinanceiro)
                .Include(m => m.RateiosCentrosCusto).Single();
            Assert.Equal("Entrada", mov.TipoMovimentacao);
            Assert.Equal("Receita de Aplicação", Assert.Single(mov.RateiosPlanos).PlanoFinanceiro!.Descricao);
            Assert.Equal(100m, mov.RateiosPlanos.Single().Percentual);
            Assert.Equal(100m, Assert.Single(mov.RateiosCentrosCusto).Valor);
            Assert.Equal(1100m, SaldoBanco(db));
        }

        // The row's icon button opens the removal confirmation dialog.
        tela.Agir(() => tela.Find("tbody tr button.mud-icon-button").Click());
        ClicarNoDialogo("Sim, Excluir");

        Aviso("Movimentação excluída e saldo estornado!");
        tela.WaitForAssertion(() => Assert.Contains("Nenhuma movimentação encontrada", tela.Markup));
        using (var db = fabrica.CreateDbContext())
        {
            Assert.Empty(db.MovimentacoesFinanceiras);
            Assert.Empty(db.RateiosPlanosMovimentacao);
            Assert.Empty(db.RateiosCentrosCustoMovimentacao);
            // Removal deletes the movement with both of its splits and reverses its 100, bringing
            // the balance back to 1000.
            Assert.Equal(1000m, SaldoBanco(db));
        }
    }

    [Fact]
    public void Movimentacao_com_rateio_que_nao_fecha_ou_sem_conta_e_recusada_com_a_mensagem()
    {
        var tela = ctx.Render<MovimentacaoFinanceiraPage>();
        // The plan split is 60 against a total of 100, and no account is chosen. The split check
        // fails first.
        PreencherMovimentacao(tela, 100m, "EXT-2", "Receita de Aplicação", valorPlano: "60", comConta: false);
        Clicar(tela, "Salvar Movimentação");
        Aviso("A soma do rateio por Plano Financeiro (R$ 60,00) deve ser igual ao Valor Total (R$ 100,00).");

        // With the split corrected, the account left out is the entity's own check.
        Digitar(tela, "Valor (R$)", "100");
        Clicar(tela, "Salvar Movimentação");
        Aviso("Deve ser informada uma Conta Banco OU uma Conta Caixa para a movimentação.");

        // The form stays open after each refusal, and nothing is stored.
        Assert.Contains("Salvar Movimentação", tela.Markup);
        using var db = fabrica.CreateDbContext();
        Assert.Empty(db.MovimentacoesFinanceiras);
    }

    // ------------------------------------------------------------------
    // Transferências
    // ------------------------------------------------------------------

    [Fact]
    public void Transferencia_do_banco_para_o_caixa_e_registada_e_removida()
    {
        var tela = ctx.Render<TransferenciaContaPage>();
        // Moves 250 from the bank account to cash account 0001: the bank goes from 1000 to 750 and
        // the cash from 0 to 250.
        PreencherTransferencia(tela, "250", origemBanco: true);
        Clicar(tela, "Salvar Transferência");

        Aviso("Transferência registada com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("R$ 250,00", tela.Find("tbody").TextContent));
        var linha = tela.Find("tbody tr").TextContent;
        Assert.Contains($"{Titular} / Banco: {NumeroContaBanco}", linha);
        Assert.Contains($"{Titular} / Caixa: 0001 - Conta Caixa", linha);
        using (var db = fabrica.CreateDbContext())
        {
            Assert.Equal(750m, SaldoBanco(db));
            Assert.Equal(250m, SaldoCaixa(db, "0001"));
        }

        tela.Agir(() => tela.Find("tbody tr button.mud-icon-button").Click());
        ClicarNoDialogo("Sim, Excluir");

        // Removal reverses both sides, bringing the bank back to 1000 and the cash to 0.
        Aviso("Transferência excluída e saldos estornados!");
        tela.WaitForAssertion(() => Assert.Contains("Nenhuma transferência encontrada", tela.Markup));
        using (var db = fabrica.CreateDbContext())
        {
            Assert.Empty(db.TransferenciasContas);
            Assert.Equal(1000m, SaldoBanco(db));
            Assert.Equal(0m, SaldoCaixa(db, "0001"));
        }
    }

    [Fact]
    public void Transferencia_para_a_propria_conta_de_origem_e_recusada_com_a_mensagem()
    {
        var tela = ctx.Render<TransferenciaContaPage>();
        // Origin and destination are both the cash account picked by "Conta Caixa", so the save is
        // refused.
        PreencherTransferencia(tela, "250", origemBanco: false);
        Clicar(tela, "Salvar Transferência");

        Aviso("A conta de origem não pode ser a mesma conta de destino.");
        Assert.Contains("Salvar Transferência", tela.Markup);
        using var db = fabrica.CreateDbContext();
        Assert.Empty(db.TransferenciasContas);
        Assert.Equal(0m, SaldoCaixa(db, "0001"));
    }

    // ------------------------------------------------------------------
    // Regras dos saldos
    // ------------------------------------------------------------------

    [Fact]
    public async Task Movimentos_e_transferencias_mudam_os_saldos_e_a_remocao_os_repoe()
    {
        // These services come from the same provider the screens use, so their results line up
        // with the stored rows.
        var movimentos = ctx.Services.GetRequiredService<MovimentacaoFinanceiraService>();
        var transferencias = ctx.Services.GetRequiredService<TransferenciaContaService>();
        var saldos = ctx.Services.GetRequiredService<ConsultaSaldosService>();
        int titular, documento, receita, despesa, centro, banco, caixa;
        using (var db = fabrica.CreateDbContext())
        {
            titular = db.Titularidades.First(t => t.Nome == Titular).Id;
            documento = db.Documentos.First(d => d.Nome == "Recibo").Id;
            receita = db.PlanosFinanceiros.First(p => p.Descricao == "Receita de Aplicação").Id;
            despesa = db.PlanosFinanceiros.First(p => p.Descricao == "Taxas Federais").Id;
            centro = db.CentroCustos.First().Id;
            banco = db.ContasBanco.Single().Id;
            caixa = db.ContasCaixas.First(c => c.NumeroConta == "0001").Id;
        }
        // Builds a save command for id (0 for a new one) with one cost-center split and one plan
        // split, each at 100% of valor. Entrada takes the income plan and any other type the
        // expense plan. Each call passes only one non-zero account id.
        SalvarMovimentacaoFinanceiraCommand Movimento(int id, string tipo, decimal valor, int contaCaixa, int contaBanco) => new(
            id, 0, titular, documento, "R-1", DateTime.Today, tipo, valor, contaCaixa, contaBanco, null,
            new() { new(0, id, centro, 100m, valor) }, new() { new(0, id, tipo == "Entrada" ? receita : despesa, 100m, valor) });
        // Reads the unreconciled balance of the bank account and of cash account 0001 for the
        // seeded holder.
        async Task<(decimal Banco, decimal Caixa)> Consulta()
        {
            var r = await saldos.ConsultarAsync(new FiltroConsultaSaldosDto { TitularidadeId = titular });
            return (r.Contas.Single(c => c.Conta == NumeroContaBanco).SaldoNaoConciliado, r.Contas.Single(c => c.Conta == "0001").SaldoNaoConciliado);
        }

        // An Entrada raises the bank account, a Saída lowers the cash account; ConsultaSaldos and
        // the stored balance agree.
        await movimentos.SalvarAsync(Movimento(0, "Entrada", 100m, 0, banco));
        // Bank: 1000 + 100 = 1100. Cash: 0 - 40 = -40, so a cash account can go below zero here.
        await movimentos.SalvarAsync(Movimento(0, "Saída", 40m, caixa, 0));
        Assert.Equal((1100m, -40m), await Consulta());
        using (var db = fabrica.CreateDbContext()) Assert.Equal((1100m, -40m), (SaldoBanco(db), SaldoCaixa(db, "0001")));

        // Editing undoes the old impact first: the Entrada of 100 turned into a Saída of 40 lowers the bank by 140.
        var entrada = (await movimentos.ObterAsync(tipoMovimentacao: "Entrada")).Single();
        // 1100 - 100 (the old Entrada undone) - 40 (the new Saída) = 960.
        await movimentos.SalvarAsync(Movimento(entrada.Id, "Saída", 40m, 0, banco));
        Assert.Equal((960m, -40m), await Consulta());

        // A transfer takes from the origin what it gives the destination.
        await transferencias.SalvarAsync(new SalvarTransferenciaCommand(0, DateTime.Today, 300m, "Reforço de caixa",
            titular, documento, despesa, centro, 0, banco, titular, documento, receita, centro, caixa, 0));
        // Bank: 960 - 300 = 660. Cash: -40 + 300 = 260.
        Assert.Equal((660m, 260m), await Consulta());
        using (var db = fabrica.CreateDbContext()) Assert.Equal((660m, 260m), (SaldoBanco(db), SaldoCaixa(db, "0001")));

        // Removing everything puts both accounts back where they started.
        foreach (var t in await transferencias.ObterAsync()) await transferencias.RemoverAsync(t);
        // With the transfer removed (bank 960, cash -40), removing both movements gives 40 back to
        // each account, ending at 1000 and 0.
        foreach (var m in await movimentos.ObterAsync()) await movimentos.RemoverAsync(m);
        Assert.Equal((1000m, 0m), await Consulta());
        using (var db = fabrica.CreateDbContext()) Assert.Equal((1000m, 0m), (SaldoBanco(db), SaldoCaixa(db, "0001")));
    }

    // ------------------------------------------------------------------
    // Como o utilizador preenche os ecrãs
    // ------------------------------------------------------------------

    private void PreencherMovimentacao(IRenderedComponent<MovimentacaoFinanceiraPage> tela, decimal valor, string numero, string plano, string valorPlano, bool comConta = true)
    {
        Clicar(tela, "Nova Movimentação");
        // InvariantCulture keeps the decimal point a period whatever the machine's culture is.
        Digitar(tela, "Valor Total", valor.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Digitar(tela, "Nº do Documento", numero);
        Pesquisar(tela, "Titularidade", Titular);
        Pesquisar(tela, "Documento", "Recibo");
        // When comConta is false, no account is chosen at all.
        if (comConta) Pesquisar(tela, "Conta Banco", "Centro");

        Clicar(tela, "Adicionar Rateio");
        Pesquisar(tela, "Plano Financeiro", plano);
        // Index 0 is used because the plan split row is added first, so its "Valor (R$)" field
        // comes before the cost center's field at index 1.
        Digitar(tela, "Valor (R$)", valorPlano, indice: 0);

        Clicar(tela, "Adicionar Centro de Custo");
        Pesquisar(tela, "Centro de Custo", "Centro de Custo Padrão");
        Digitar(tela, "Valor (R$)", valor.ToString(System.Globalization.CultureInfo.InvariantCulture), indice: 1);
    }

    private void PreencherTransferencia(IRenderedComponent<TransferenciaContaPage> tela, string valor, bool origemBanco)
    {
        Clicar(tela, "Nova Transferência");
        Digitar(tela, "Valor Total", valor);
        // Both sides get the same holder, document and cost center. The plan is "Taxas Federais"
        // on the origin and "Transferência" on the destination.
        foreach (var lado in new[] { "de Origem", "de Destino" })
        {
            Pesquisar(tela, $"Titularidade {lado}", Titular);
            Pesquisar(tela, $"Documento {lado}", "Recibo");
            Pesquisar(tela, $"Plano Financeiro {lado}", lado == "de Origem" ? "Taxas Federais" : "Transferência");
            Pesquisar(tela, $"Centro de Custo {lado}", "Centro de Custo Padrão");
        }
        // The origin is either the added bank account, found by its agency name "Centro", or the
        // same cash account used as the destination.
        if (origemBanco) Pesquisar(tela, "Conta Banco de Origem", "Centro");
        else Pesquisar(tela, "Conta Caixa de Origem", "Conta Caixa");
        Pesquisar(tela, "Conta Caixa de Destino", "Conta Caixa");
    }

    /// <summary>
    /// A control without a label yields an empty string, so it never matches a label.
    /// </summary>
    private static string Rotulo(IElement campo) => campo.QuerySelector("label")?.TextContent.Trim() ?? "";

    /// <summary>
    /// indice picks among controls that share one label. ElementAt throws when there are fewer
    /// matches than that.
    /// </summary>
    private static IElement Campo<T>(IRenderedComponent<T> tela, string rotulo, int indice = 0) where T : IComponent =>
        tela.FindAll(".mud-input-control").Where(c => Rotulo(c) == rotulo).ElementAt(indice);

    private static void Digitar<T>(IRenderedComponent<T> tela, string rotulo, string valor, int indice = 0) where T : IComponent
    {
        // The field is looked up again for the blur, because the change may have re-rendered the
        // form.
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Change(valor));
        tela.Agir(() => Campo(tela, rotulo, indice).QuerySelector("input, textarea")!.Blur());
    }

    /// <summary>
    /// Clicks the first button whose trimmed text matches exactly. First throws if there is none.
    /// </summary>
    private static void Clicar<T>(IRenderedComponent<T> tela, string texto) where T : IComponent =>
        tela.Agir(() => tela.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());

    /// <summary>
    /// Opens the field's search (its magnifier) and picks the row whose description is given.
    /// </summary>
    private void Pesquisar<T>(IRenderedComponent<T> tela, string rotulo, string descricao) where T : IComponent
    {
        tela.Agir(() => Campo(tela, rotulo).QuerySelector(".mud-input-adornment button")!.Click());
        // Search rows load asynchronously, so this waits until some row's second cell equals the
        // description. It then clicks the first button in that row.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("tbody tr"), r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == descricao));
        dialogos.Agir(() => dialogos.FindAll("tbody tr").First(r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == descricao)
            .QuerySelector("button")!.Click());
    }

    private void ClicarNoDialogo(string texto)
    {
        // Waits until the confirmation dialog shows the button before clicking it.
        dialogos.WaitForAssertion(() => Assert.Contains(dialogos.FindAll("button"), b => b.TextContent.Trim() == texto));
        dialogos.Agir(() => dialogos.FindAll("button").First(b => b.TextContent.Trim() == texto).Click());
    }

    /// <summary>
    /// Passes once the message appears anywhere in the snackbar markup, retrying for up to the
    /// suite's ten-second wait.
    /// </summary>
    private void Aviso(string mensagem) => avisos.WaitForAssertion(() => Assert.Contains(mensagem, avisos.Markup));

    /// <summary>
    /// Current stored balance of the added bank account, read through the context passed in.
    /// </summary>
    private static decimal SaldoBanco(AppDbContext db) => db.ContasBanco.Single(c => c.NumeroConta == NumeroContaBanco).SaldoAtual;
    private static decimal SaldoCaixa(AppDbContext db, string numero) => db.ContasCaixas.Single(c => c.NumeroConta == numero).SaldoAtual;
}
