/*
 * Drives the credit-card pages through bunit as a user would, by typing, choosing, clicking and
 * submitting, and checks the warnings, the table rows and what the database then holds. One test
 * calls LancamentoCartaoCreditoService directly to pin down the instalment, balance and closing
 * arithmetic. Cards are seeded by NovoCartao straight into the database, and charges by Lancar
 * through the service rather than a page. Every read goes through Ler, so each check sees what was
 * saved rather than what a page holds in memory. NovoCartao needs the bank with code 001, the
 * Titular holder and exactly one bank account from the base fixture.
 */
using Bunit;
using Horizon.Application.DTOs.CartoesCredito;
using Horizon.Application.Services.CartoesCredito;
using Horizon.Blazor.Components.Pages.CartoesCredito;
using Horizon.Blazor.Components.Pages.CartoesCredito.Relatorios;
using Horizon.Domain.Entities.CartoesCredito;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Tests.CaixasBanco;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Horizon.Tests.CartoesCredito;

/// <summary>
/// The card screens (/cartaocredito, /lancamentoscartao, /fechamentocartao) and reports
/// (/relatoriocartoescredito, /relatoriolancamentoscartao), used as a user would, and the rules of
/// instalments, card balance and invoice closing.
/// </summary>
public class CartoesCreditoTests : TelaTestes
{
    /// <summary>
    /// Two distinct nicknames let the report tests prove the filter: the card not asked for must
    /// appear nowhere in the CSV or the PDF.
    /// </summary>
    private const string Pessoal = "Cartão Pessoal";
    private const string Empresa = "Cartão Empresa";

    [Fact]
    public void Cartao_e_registado_e_sem_banco_e_recusado()
    {
        var tela = ctx.Render<CartaoCreditoPage>();
        tela.WaitForAssertion(() => Assert.Contains("Nenhum cartão de crédito encontrado.", tela.Markup));
        Clicar(tela, "Novo Cartão");
        Digitar(tela, "Bandeira", "Visa");
        Digitar(tela, "Últimos 4 Dígitos", "4321");
        Digitar(tela, "Apelido do Cartão", Pessoal);
        Digitar(tela, "Limite de Crédito", "5000");
        Enviar(tela, "Salvar");
        Aviso("Por favor, selecione um banco válido.");

        // The option texts must match the page's labels exactly. The account is labelled as bank
        // name, " - ", then agency and account, so Single() also fails the test if the fixture
        // holds more than one account.
        Escolher(tela, "Instituição Financeira (Banco)", Ler(db => db.Bancos.First(b => b.Codigo == "001")).CodigoNome);
        Escolher(tela, "Titularidade Responsável", Ler(db => db.Titularidades.First(t => t.Nome == Titular)).CodigoDescricao);
        var conta = Ler(db => db.ContasBanco.Include(c => c.Banco).Single());
        Escolher(tela, "Conta Corrente Vinculada (Débito da Fatura)", conta.Banco!.Nome + " - " + conta.AgenciaConta);
        Enviar(tela, "Salvar");

        Aviso("Cartão de crédito cadastrado com sucesso!");
        tela.WaitForAssertion(() => Assert.Contains("4321 - " + Pessoal, tela.Find("tbody").TextContent));
        var cartao = Ler(db => db.CartoesCredito.Single());
        // The card saves the brand and limit typed on the page and starts active.
        Assert.Equal(("Visa", 5000m, true), (cartao.BandeiraCartao, cartao.Limite, cartao.Ativo));
    }

    [Fact]
    public void Compra_parcelada_e_lancada_e_uma_parcela_removida_e_sem_cartao_e_recusada()
    {
        var cartao = NovoCartao(Pessoal, "1111");
        var tela = ctx.Render<LancamentoCartaoCreditoPage>();
        Clicar(tela, "Novo Lançamento");
        Digitar(tela, "Descrição do Gasto", "Pneus");
        Digitar(tela, "Valor (R$)", "100");
        Digitar(tela, "Nº de Parcelas", "3");
        Enviar(tela, "Salvar Lançamento");
        // The first save lacks card, holder, cost centre and plan, so it must be refused before
        // anything is stored.
        Aviso("Cartão, Titularidade, Centro de Custo e Plano Financeiro são obrigatórios.");

        Pesquisar(tela, "Cartão de Crédito", Pessoal);
        Pesquisar(tela, "Titularidade", Titular);
        Pesquisar(tela, "Centro de Custo", "Centro de Custo Padrão");
        Pesquisar(tela, "Plano Financeiro", "Combustivel");
        Enviar(tela, "Salvar Lançamento");

        Aviso("Gasto registrado com sucesso!");
        // One purchase in 3 instalments shows as three rows, yet the card balance rises by the
        // full 100, not by one instalment.
        tela.WaitForAssertion(() => Assert.Equal(3, tela.FindAll("tbody tr").Count));
        Assert.Contains("Pneus (Parcela 1/3)", tela.Find("tbody").TextContent);
        Assert.Equal(100m, Ler(db => db.CartoesCredito.Single()).SaldoAtual);

        // Removing an instalment through the page gives its value back to the card.
        tela.Agir(() => tela.FindAll("tbody tr").First(r => r.TextContent.Contains("Parcela 3/3")).QuerySelector("button.mud-icon-button")!.Click());
        ClicarNoDialogo("Sim, Excluir");
        Aviso("Lançamento excluído com sucesso!");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        // The instalments are 33.34, 33.33 and 33.33. Removing 3/3 takes 33.33 off the balance,
        // 100 − 33.33 = 66.67, and deletes only that one row.
        Assert.Equal(66.67m, Ler(db => db.CartoesCredito.Single(c => c.Id == cartao)).SaldoAtual);
        Assert.Equal(2, Ler(db => db.LancamentosCartaoCredito.Count()));
    }

    [Fact]
    public void Fatura_e_fechada_num_titulo_a_pagar_e_sem_credor_e_recusada()
    {
        var cartao = NovoCartao(Pessoal, "1111");
        Lancar(cartao, "Mercado", 120m);
        Lancar(cartao, "Farmácia", 30m);
        var tela = ctx.Render<FechamentoCartaoCreditoPage>();
        Pesquisar(tela, "Cartão de Crédito", Pessoal);
        Clicar(tela, "Consultar Lançamentos");
        tela.WaitForAssertion(() => Assert.Equal(2, tela.FindAll("tbody tr").Count));
        // The boxes are found again inside each Agir because every change re-renders the rows. n
        // copies i so the closure uses this iteration's index.
        var caixas = tela.FindAll("tbody tr input[type=checkbox]").Count;
        for (var i = 0; i < caixas; i++) { var n = i; tela.Agir(() => tela.FindAll("tbody tr input[type=checkbox]")[n].Change(true)); }
        // Both charges ticked give 120 + 30 = 150, shown in the page's Brazilian format.
        tela.WaitForAssertion(() => Assert.Contains("R$ 150,00", tela.Markup));

        Enviar(tela, "Gerar Título a Pagar");
        Aviso("Selecione o Credor (Administradora), Documento e Titularidade.");

        Pesquisar(tela, "Credor (Administradora do Cartão)", "Credor Padrão");
        Pesquisar(tela, "Documento", "Recibo");
        Pesquisar(tela, "Titularidade", Titular);
        Enviar(tela, "Gerar Título a Pagar");

        Aviso("Fatura fechada!");
        // The payable is read before the second warning check so its code can be built into the
        // expected message. The ?. lets that check fail cleanly if no payable was saved.
        var titulo = Ler(db => db.TitulosPagar.Include(t => t.Parcelas).SingleOrDefault());
        Aviso($"Fatura fechada! Título a Pagar {titulo?.Codigo} gerado com sucesso.");
        tela.WaitForAssertion(() => Assert.Contains("Nenhum gasto em aberto encontrado", tela.Markup));
        // The closed invoice becomes one payable worth the 150 of both charges, in a single
        // instalment.
        Assert.Equal((150m, 150m), (titulo!.ValorBruto, Assert.Single(titulo.Parcelas).ValorParcela));
        // Every closed charge is linked to the new payable through TituloPagarGeradoId.
        Assert.All(Ler(db => db.LancamentosCartaoCredito.ToList()), l => Assert.Equal(titulo.Id, l.TituloPagarGeradoId));
    }

    [Fact]
    public void Relatorio_de_cartoes_traz_so_o_filtrado_e_sem_resultado_avisa()
    {
        NovoCartao(Pessoal, "1111");
        NovoCartao(Empresa, "2222");
        var tela = ctx.Render<RelatorioCartoesCredito>();
        Digitar(tela, "Apelido do Cartão", "Inexistente");
        Clicar(tela, "Gerar PDF");
        // With no card matching the filter, a warning appears and nothing is downloaded.
        Aviso("Nenhum registro encontrado.");
        Assert.Empty(Downloads());

        Digitar(tela, "Apelido do Cartão", Empresa);
        var (csv, pdf) = GerarCsvEPdf(tela);
        // Two CSV lines: the header and the one matching card.
        Assert.Equal(2, csv.Length);
        Assert.Contains(Empresa, csv[1]);
        Assert.Contains(Empresa, pdf);
        Assert.DoesNotContain(Pessoal, string.Join("\n", csv) + pdf);
    }

    [Fact]
    public void Relatorio_de_lancamentos_traz_so_os_do_cartao_filtrado()
    {
        Lancar(NovoCartao(Pessoal, "1111"), "Mercado", 120m);
        Lancar(NovoCartao(Empresa, "2222"), "Hotel", 800m);
        var tela = ctx.Render<RelatorioLancamentosCartao>();
        Pesquisar(tela, "Cartão de Crédito", Empresa);
        var (csv, pdf) = GerarCsvEPdf(tela);
        // Two CSV lines: the header and the Hotel charge on the filtered card.
        Assert.Equal(2, csv.Length);
        Assert.Contains("Hotel", csv[1]);
        Assert.Contains("Hotel", pdf);
        Assert.DoesNotContain("Mercado", string.Join("\n", csv) + pdf);
    }

    [Fact]
    public async Task Parcelas_saldo_do_cartao_e_fechamento_somam_o_total()
    {
        var servico = ctx.Services.GetRequiredService<LancamentoCartaoCreditoService>();
        var cartao = NovoCartao(Pessoal, "1111");
        var vencimento = new DateTime(2027, 1, 10);

        // 100 over 3 gives the remainder to the first instalment, a month apart; the card rises by 100.
        await servico.SalvarAsync(Comando(cartao, "TV", 100m, vencimento, Plano("Combustivel")), 3);
        var parcelas = Ler(db => db.LancamentosCartaoCredito.OrderBy(l => l.DataVencimentoFatura).ToList());
        Assert.Equal([33.34m, 33.33m, 33.33m], parcelas.Select(p => p.Valor));
        Assert.Equal([vencimento, vencimento.AddMonths(1), vencimento.AddMonths(2)], parcelas.Select(p => p.DataVencimentoFatura));
        Assert.Equal(100m, Saldo(cartao));

        // Editing moves the balance by the difference.
        var primeira = parcelas[0];
        await servico.SalvarAsync(Comando(cartao, "TV", 50m, vencimento, Plano("Combustivel"), primeira.Id));
        // The first instalment goes from 33.34 to 50, so 100 + 16.66 = 116.66.
        Assert.Equal(116.66m, Saldo(cartao));

        // Moved to another card and back, the charge leaves one balance and joins the other.
        var outro = NovoCartao("Reserva", "2222");
        await servico.SalvarAsync(Comando(outro, "TV", 50m, vencimento, Plano("Combustivel"), primeira.Id));
        // Moving it away takes 50 off this card (116.66 − 50 = 66.66) and puts 50 on the other.
        // Moving it back restores both balances.
        Assert.Equal((66.66m, 50m), (Saldo(cartao), Saldo(outro)));
        await servico.SalvarAsync(Comando(cartao, "TV", 50m, vencimento, Plano("Combustivel"), primeira.Id));
        Assert.Equal((116.66m, 0m), (Saldo(cartao), Saldo(outro)));

        // A second plan: closing all four in 3 instalments splits the total by plan, last instalment takes the rest.
        await servico.SalvarAsync(Comando(cartao, "Aluguel", 83.34m, vencimento, Plano("Aluguel")));
        var ids = Ler(db => db.LancamentosCartaoCredito.Select(l => l.Id).ToList());
        var titulo = NovoTitulo(3, vencimento);
        await servico.FecharFaturaAsync(ids, titulo);

        var salvo = Ler(db => db.TitulosPagar.Include(t => t.Parcelas).Include(t => t.RateiosPlanos).Include(t => t.RateiosCentrosCusto).Single());
        // The total is 116.66 for the three TV charges (50 + 33.33 + 33.33) plus 83.34 rent, which
        // makes 200. 200 / 3 gives 66.67, 66.67 and 66.66.
        Assert.Equal((200m, 200m), (salvo.ValorBruto, salvo.ValorLiquido));
        Assert.Equal([66.67m, 66.67m, 66.66m], salvo.Parcelas.OrderBy(p => p.NumeroParcela).Select(p => p.ValorParcela));
        Assert.Equal(200m, salvo.RateiosPlanos.Sum(r => r.Valor));
        // Ordered by plan id, Combustivel, created first, comes before Aluguel: 116.66 and 83.34,
        // one split line per plan.
        Assert.Equal([116.66m, 83.34m], salvo.RateiosPlanos.OrderBy(r => r.PlanoFinanceiroId).Select(r => r.Valor));
        // All charges share the first cost centre, so one split line takes the whole 200 at 100
        // percent.
        Assert.Equal((200m, 100m), (Assert.Single(salvo.RateiosCentrosCusto).Valor, salvo.RateiosCentrosCusto.Single().Percentual));
        // Closing leaves no open charge on the card.
        Assert.Empty(await servico.BuscarFiltradoAsync(cartao, null, null, null, null, apenasAbertos: true));

        // Nothing to close is refused and leaves no payable behind.
        await Assert.ThrowsAsync<InvalidOperationException>(() => servico.FecharFaturaAsync([-1], NovoTitulo(1, vencimento)));
        Assert.Equal(1, Ler(db => db.TitulosPagar.Count()));
    }

    // ------------------------------------------------------------------

    private int NovoCartao(string apelido, string numero)
    {
        // Writes the card straight through the context factory, bypassing both page and service.
        using var db = fabrica.CreateDbContext();
        var cartao = new CartaoCredito
        {
            ApelidoCartao = apelido, BandeiraCartao = "Visa", NumeroCartao = numero, Observacoes = "",
            BancoId = db.Bancos.First(b => b.Codigo == "001").Id,
            TitularidadeId = db.Titularidades.First(t => t.Nome == Titular).Id,
            ContaCorrenteId = db.ContasBanco.Single().Id,
            DataInicializacao = new DateTime(2026, 1, 1), Limite = 5000m, Ativo = true
        };
        db.CartoesCredito.Add(cartao);
        db.SaveChanges();
        return cartao.Id;
    }

    /// <summary>
    /// First() throws if no plan has this description, so the fixture must seed Combustivel and
    /// Aluguel.
    /// </summary>
    private int Plano(string descricao) => Ler(db => db.PlanosFinanceiros.First(p => p.Descricao == descricao).Id);

    /// <summary>
    /// Id 0 creates a new charge, while an existing id edits that charge, as the edit steps above
    /// rely on. The purchase date is set 20 days before the due date. The holder is Titular and the
    /// cost centre is the first one stored.
    /// </summary>
    private SalvarLancamentoCartaoCreditoCommand Comando(int cartao, string descricao, decimal valor, DateTime vencimento, int plano, int id = 0) =>
        new(id, descricao, vencimento.AddDays(-20), vencimento, valor, cartao,
            Ler(db => db.Titularidades.First(t => t.Nome == Titular).Id), plano, Ler(db => db.CentroCustos.First().Id), 0);

    /// <summary>
    /// Blocks on the service call so the charge is stored before the page under test is rendered.
    /// The due date is 10 days from today, and the plan is Combustivel.
    /// </summary>
    private void Lancar(int cartao, string descricao, decimal valor) =>
        ctx.Services.GetRequiredService<LancamentoCartaoCreditoService>()
            .SalvarAsync(Comando(cartao, descricao, valor, DateTime.Today.AddDays(10), Plano("Combustivel"))).GetAwaiter().GetResult();

    /// <summary>
    /// Reads the balance in a fresh context, so it reflects what the service last saved.
    /// </summary>
    private decimal Saldo(int cartao) => Ler(db => db.CartoesCredito.Single(c => c.Id == cartao).SaldoAtual);

    /// <summary>
    /// Builds an unsaved payable from the first creditor and the Recibo document. The closing call
    /// stores it and fills in its values, as the count of one payable afterwards shows.
    /// </summary>
    private TituloPagar NovoTitulo(int parcelas, DateTime vencimento) => Ler(db => new TituloPagar
    {
        Codigo = "FAT-1", Observacoes = "", NumeroParcelas = parcelas, DataPrimeiroVencimento = vencimento,
        CredorId = db.Credores.First().Id, DocumentoId = db.Documentos.First(d => d.Nome == "Recibo").Id,
        TitularidadeId = db.Titularidades.First(t => t.Nome == Titular).Id
    });
}
