/*
 * Drives the contas a pagar services directly, without rendering a screen, and checks their rules
 * against what lands in the database. Each test builds titles through the ContasPagarCenario
 * helpers, calls the service under test, then reads balances with Saldo and rows through a new
 * context from fabrica. The four tests cover partial and full baixas and their refusals, an
 * advance turned into credit and consumed by abatements, acréscimos and descontos shifting the net
 * value, and removing baixas to restore balances, credit and open parcels.
 */
using Horizon.Application.DTOs.ContasPagar;
using Horizon.Application.Services.ContasPagar;
using Horizon.Application.Services.ContasPagar.Relatorios;
using Horizon.Domain.Enuns;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Tests.ContasPagar;

/// <summary>
/// The rules the contas a pagar screens rest on, through the services the program
/// registers: baixas settle parcels and move the cash balance, an advance becomes the supplier's
/// credit that abatements consume, acréscimos and descontos change the net value, and removing a
/// baixa puts everything back.
/// </summary>
public class ContasPagarRegrasTests : ContasPagarCenario
{
    /// <summary>
    /// Resolved from the container at each access rather than held in a field, like every service
    /// these tests use.
    /// </summary>
    private BaixaTituloPagarService Baixas => Servico<BaixaTituloPagarService>();
    private CredorAdiantadoService Creditos => Servico<CredorAdiantadoService>();

    [Fact]
    public async Task Baixa_de_parte_das_parcelas_deixa_o_resto_aberto_e_a_de_todas_quita_o_titulo()
    {
        // Three parcels out of 300; paying one is later expected to move cash by 100, so each
        // parcel is 100, and index 0 is treated as the first.
        var parcelas = await CriarTitulo("NF-300", 300m, parcelas: 3);

        // Paying only the first parcel from the seeded cash account leaves the other two open, and
        // that account is expected to read -100, so a payment is recorded as an outflow.
        await Baixas.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([parcelas[0]], TipoBaixaPagar.Pagamento, Dia, caixa, null, ""));
        Assert.Equal(new[] { parcelas[1], parcelas[2] }, (await Abertas()).Select(p => p.Id));
        Assert.Equal(-100m, Saldo("0001"));

        // A parcel already settled, or no parcel at all, is refused and changes nothing.
        var repetida = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            Baixas.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([parcelas[0], parcelas[1]], TipoBaixaPagar.Pagamento, Dia, caixa, null, "")));
        // Mixing a paid parcel with an open one is refused as a whole; the later count of two open
        // parcels shows parcelas[1] was not settled by this call.
        Assert.StartsWith("Uma ou mais parcelas já foram baixadas", repetida.Message);
        var vazia = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            Baixas.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([], TipoBaixaPagar.Pagamento, Dia, caixa, null, "")));
        Assert.Equal("Selecione ao menos uma parcela.", vazia.Message);
        // A cancellation needs the holder's "CNC-" account, which nobody made.
        var semConta = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            Baixas.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([parcelas[1]], TipoBaixaPagar.Cancelamento, Dia, null, null, "")));
        Assert.Contains("'CNC-'", semConta.Message);
        // Neither the two refused payments nor the failed cancellation settled anything, so both
        // remaining parcels are still open.
        Assert.Equal(2, (await Abertas()).Count);
        // A title with a paid parcel keeps its net amount: a new discount is refused.
        var titulo = Assert.Single(await Servico<ContasPagarService>().ObterAsync(numeroDocumento: "NF-300"));
        titulo.ValorDescontos = 30m;
        var desconto = await Assert.ThrowsAsync<InvalidOperationException>(() => Servico<ContasPagarService>().SalvarComParcelasAsync(titulo));
        Assert.Contains("Retenções e Descontos", desconto.Message);

        // Settling the last two parcels together quits the title: the open list empties and cash
        // reaches -300, the sum of three payments of 100.
        await Baixas.EfetuarBaixaAsync(new EfetuarBaixaPagarCommand([parcelas[1], parcelas[2]], TipoBaixaPagar.Pagamento, Dia, caixa, null, ""));
        Assert.Empty(await Abertas());
        Assert.Equal(-300m, Saldo("0001"));
        // A new context reads what the services stored, not entities any other context tracked.
        using var db = fabrica.CreateDbContext();
        Assert.All(db.ParcelasTitulosPagar, p => Assert.True(p.Quitada));
        // The three baixas are summed in memory: 100 each, 300 in all.
        Assert.Equal(300m, db.BaixasTitulosPagar.AsEnumerable().Sum(b => b.ValorLiquido));
    }

    [Fact]
    public async Task Adiantamento_vira_credito_que_os_abatimentos_consomem_e_o_extrato_mostra()
    {
        // A single-parcel title of 500 whose baixa is an advance rather than a payment.
        var parcela = (await CriarTitulo("ADI-1", 500m)).Single();
        await Baixar(parcela, TipoBaixaPagar.Adiantamento);
        // The advance appears as one credit of 500 for the seeded supplier and holder.
        var credito = Assert.Single(await Creditos.BuscarFiltradoAsync(credorPadrao, titular));
        Assert.Equal(500m, credito.ValorCredito);
        // The 500 leaves cash "0001" and enters the holder's "ABT-1" account.
        Assert.Equal((-500m, 500m), (Saldo("0001"), Saldo("ABT-1")));

        // Consuming 200 generates title AB-1 and leaves 300 of credit; the search with a null
        // holder still finds it.
        await Creditos.ConsumirCreditoGerandoTituloAsync(Consumo(credito.Id, "AB-1", 200m, 1));
        Assert.Equal(300m, Assert.Single(await Creditos.BuscarFiltradoAsync(credorPadrao, null)).ValorCredito);
        // 300.01 is one cent above the 300 left, so the limit is checked to the cent; the refused
        // call leaves the credit whole, since the next one of exactly 300 succeeds.
        var excesso = await Assert.ThrowsAsync<InvalidOperationException>(() => Creditos.ConsumirCreditoGerandoTituloAsync(Consumo(credito.Id, "AB-X", 300.01m, 2)));
        Assert.Equal("Saldo de crédito insuficiente para este abatimento.", excesso.Message);
        // Taking exactly the remaining 300 is allowed and brings the credit to zero.
        await Creditos.ConsumirCreditoGerandoTituloAsync(Consumo(credito.Id, "AB-2", 300m, 3));

        // Used up, the credit leaves the list; the abatements took it from the ABT account, not from cash.
        Assert.Empty(await Creditos.BuscarFiltradoAsync(credorPadrao, null));
        // Cash stays at -500 from the advance, while ABT-1 went 500 → 300 → 0 across the two
        // abatements.
        Assert.Equal((-500m, 0m), (Saldo("0001"), Saldo("ABT-1")));
        using (var db = fabrica.CreateDbContext())
        {
            // Titles created by consumption are picked out by the "AB-" prefix Consumo gives them;
            // ordering by Id lines them up with the expected pairs.
            var gerados = db.TitulosPagar.Include(t => t.Parcelas).ThenInclude(p => p.Baixas).Where(t => t.NumeroDocumento.StartsWith("AB-")).OrderBy(t => t.Id).ToList();
            // Their codes follow ADI-1's 000001, so consumption titles draw from the same code
            // sequence as CriarTitulo, and each title's net value equals the amount consumed.
            Assert.Equal(new[] { ("000002", 200m), ("000003", 300m) }, gerados.Select(t => (t.Codigo, t.ValorLiquido)));
            // Each generated title has exactly one settled parcel, carrying exactly one baixa of
            // kind Abatimento.
            Assert.All(gerados, t => Assert.Equal("Abatimento", Assert.Single(Assert.Single(t.Parcelas, p => p.Quitada).Baixas).TipoBaixa));
        }

        // The statement: the advance as credit, each consumption as debit, with the running balance.
        var extrato = await Servico<ExtratoAdiantamentoCredorRelatorioQueryService>().ObterExtratoAsync(null, null, [credorPadrao, credorSecundario], null, null);
        Assert.Equal(new[] { ("ADI-1", "Adiantamento", 500m, 500m), ("AB-1", "Abatimento", 200m, 300m), ("AB-2", "Abatimento", 300m, 0m) },
            extrato.Select(e => (e.NumeroDocumento, e.TipoMovimento, e.Valor, e.SaldoAcumulado)));
        // The second supplier alone has no advance, so its statement has no rows.
        Assert.Empty(await Servico<ExtratoAdiantamentoCredorRelatorioQueryService>().ObterExtratoAsync(null, null, [credorSecundario], null, null));
    }

    [Fact]
    public async Task Acrescimos_e_descontos_mudam_o_valor_liquido_que_a_baixa_paga()
    {
        var parcela = (await CriarTitulo("NF-1000", 1000m)).Single();
        var servico = Servico<AcrescimoDescontoPagarService>();
        // Ids of the seeded plans 2.3.01 and 2.3.07, read once before any entry is built.
        int juros, descontos;
        using (var db = fabrica.CreateDbContext())
        {
            juros = db.PlanosFinanceiros.First(p => p.Codigo == "2.3.01").Id;
            descontos = db.PlanosFinanceiros.First(p => p.Codigo == "2.3.07").Id;
        }
        // Builds an entry dated Dia plus the given days; a plan id is passed only for a non-zero
        // side, so an addition-only entry carries no discount plan.
        SalvarAcrescimoDescontoCommand Lancamento(int dias, decimal acrescimo, decimal desconto) =>
            new(0, parcela, Dia.AddDays(dias), acrescimo, acrescimo > 0 ? juros : null, desconto, desconto > 0 ? descontos : null, 0m);

        // An addition of 50 on day 0, then a discount of 20 on day 1.
        await servico.SalvarEvolucaoAsync(Lancamento(0, 50m, 0m));
        await servico.SalvarEvolucaoAsync(Lancamento(1, 0m, 20m));
        // Each evolution holds the net after it: 1000 + 50 = 1050, then 1050 - 20 = 1030, and the
        // open parcel shows the latest.
        Assert.Equal(new[] { 1050m, 1030m }, (await servico.ObterEvolucoesPorParcelaAsync(parcela)).Select(e => e.ValorLiquidoAtual));
        Assert.Equal(1030m, (await Abertas()).Single().ValorLiquidoAtual);

        // A discount that takes the net below zero is refused and not kept.
        var negativo = await Assert.ThrowsAsync<InvalidOperationException>(() => servico.SalvarEvolucaoAsync(Lancamento(2, 0m, 2000m)));
        // The refused discount of 2000 would take 1030 to -970.
        Assert.Equal("O valor líquido da parcela não pode ficar negativo.", negativo.Message);
        // Still two entries, so the refused one was not kept.
        Assert.Equal(2, (await servico.ObterEvolucoesPorParcelaAsync(parcela)).Count);

        // Removing the addition leaves the discount alone: 1000 - 20.
        await servico.ExcluirEvolucaoAsync((await servico.ObterEvolucoesPorParcelaAsync(parcela))[0].Id);
        // Index 0 is taken to be the addition, the first entry saved, so the list is expected in
        // saving order.
        Assert.Equal(980m, (await Abertas()).Single().ValorLiquidoAtual);

        // The baixa pays the net value; the settled parcel takes no more entries.
        await Baixar(parcela);
        // Cash falls by the net 980, not by the gross 1000.
        Assert.Equal(-980m, Saldo("0001"));
        // The baixa keeps both figures: 980 paid and the parcel's 1000 before adjustments.
        using (var db = fabrica.CreateDbContext()) Assert.Equal((980m, 1000m), (db.BaixasTitulosPagar.Single().ValorLiquido, db.BaixasTitulosPagar.Single().ValorBruto));
        // Once the parcel is settled, even a plain addition of 10 is refused.
        var quitada = await Assert.ThrowsAsync<InvalidOperationException>(() => servico.SalvarEvolucaoAsync(Lancamento(3, 10m, 0m)));
        Assert.Equal("Parcela quitada não pode receber acréscimos ou descontos.", quitada.Message);
    }

    [Fact]
    public async Task Baixa_removida_repoe_saldos_e_credito_e_reabre_a_parcela()
    {
        // One ordinary payment of 100 and one advance of 400, both paid from cash: cash ends at
        // -500 and ABT-1 at +400.
        var pagamento = (await CriarTitulo("NF-100", 100m)).Single();
        var adiantamento = (await CriarTitulo("ADI-1", 400m)).Single();
        await Baixar(pagamento);
        await Baixar(adiantamento, TipoBaixaPagar.Adiantamento);
        Assert.Equal((-500m, 400m), (Saldo("0001"), Saldo("ABT-1")));

        // While a parcel is paid its title cannot be removed.
        var contas = Servico<ContasPagarService>();
        // The ids are read in a context that is disposed before the services run again.
        int titulo, baixaPagamento, baixaAdiantamento;
        using (var db = fabrica.CreateDbContext())
        {
            titulo = db.ParcelasTitulosPagar.Single(p => p.Id == pagamento).TituloPagarId;
            baixaPagamento = db.BaixasTitulosPagar.Single(b => b.ParcelaTituloPagarId == pagamento).Id;
            baixaAdiantamento = db.BaixasTitulosPagar.Single(b => b.ParcelaTituloPagarId == adiantamento).Id;
        }
        // Removing a title that has a baixa must be refused.
        var paga = await Assert.ThrowsAsync<InvalidOperationException>(() => contas.RemoverAsync(titulo));
        Assert.StartsWith("Não é possível excluir um título que possui parcelas baixadas.", paga.Message);

        // Removing the payment's baixa returns its 100 to cash (-500 → -400) and leaves ABT-1
        // untouched.
        await Baixas.ExcluirBaixaAsync(baixaPagamento);
        Assert.Equal((-400m, 400m), (Saldo("0001"), Saldo("ABT-1")));
        // Removing the advance's baixa returns 400 to cash and takes it back out of ABT-1, so both
        // end at zero.
        await Baixas.ExcluirBaixaAsync(baixaAdiantamento);
        Assert.Equal((0m, 0m), (Saldo("0001"), Saldo("ABT-1")));

        // Both parcels are open again; Order sorts the ids so the check does not rest on the
        // listing's order.
        Assert.Equal(new[] { pagamento, adiantamento }, (await Abertas()).Select(p => p.Id).Order());
        // The credit the advance created is gone too, for every supplier and holder.
        Assert.Empty(await Creditos.BuscarFiltradoAsync(null, null));
        // With its only baixa removed the title can now be deleted; the ADI-1 title stays.
        await contas.RemoverAsync(titulo);
        using (var db = fabrica.CreateDbContext())
        {
            Assert.Empty(db.BaixasTitulosPagar);
            Assert.Equal(new[] { "ADI-1" }, db.TitulosPagar.Select(t => t.NumeroDocumento));
        }
    }

    /// <summary>
    /// All six filters null: every open parcel, of any title.
    /// </summary>
    private Task<List<Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar>> Abertas() =>
        Baixas.BuscarParcelasAbertasAsync(null, null, null, null, null, null);

    /// <summary>
    /// A consumption for the seeded supplier and document, with both dates at Dia plus the given
    /// days, so each abatement falls after the advance.
    /// </summary>
    private ConsumirCreditoAdiantadoCommand Consumo(int credito, string numero, decimal valor, int dias) =>
        new(credito, credorPadrao, documento, numero, Dia.AddDays(dias), Dia.AddDays(dias), valor, "");
}
