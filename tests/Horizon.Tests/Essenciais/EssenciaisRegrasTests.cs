/*
 * Builds the program's services and opens one scope for resolving the Essenciais services. Records
 * go in through separate contexts from the factory, and the services then answer against them. The
 * first test writes codes in a chosen order and asks each register for its next code. The second
 * adds records with and without dependants and asks each service whether a record is related. The
 * scope is created in the constructor and released before the provider in Dispose.
 */
using Horizon.Application.Services.Essenciais;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Infra.Data;
using Microsoft.Extensions.DependencyInjection;

namespace Horizon.Tests.Essenciais;

/// <summary>
/// The rules the Essenciais screens rest on, through the services the program registers,
/// on a seeded database: the code a register proposes for a new record, and which records count
/// as in use, so that their screens refuse to remove them.
/// </summary>
public class EssenciaisRegrasTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own provider and scope.
    /// </summary>
    private readonly ServiceProvider servicos = HorizonTestServices.Criar();
    private readonly IServiceScope escopo;

    public EssenciaisRegrasTests() => escopo = servicos.CreateScope();

    public void Dispose()
    {
        // The scope goes first because it was created from the provider disposed after it.
        escopo.Dispose();
        servicos.Dispose();
    }

    /// <summary>
    /// All services of a test come from the same scope. GetRequiredService throws if the type is
    /// not registered.
    /// </summary>
    private T Servico<T>() where T : notnull => escopo.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task Proximo_codigo_segue_o_codigo_do_registo_mais_recente()
    {
        // Client and cost-centre registers take a string argument, passed empty here.
        async Task<string[]> Proximos() =>
        [
            await Servico<TitularidadeService>().GerarProximoCodigoAsync(),
            await Servico<ClienteService>().GerarProximoCodigoAsync(string.Empty),
            await Servico<CredorService>().GerarProximoCodigoAsync(),
            await Servico<CentroCustoService>().GerarProximoCodigoAsync(string.Empty)
        ];

        // After the seeded "0001" of each register; cost centres pad to three digits.
        Assert.Equal(["0002", "0002", "0002", "002"], await Proximos());

        // The newest record by Id leads, not the highest code: 0050 then 0041 proposes 0042.
        foreach (var codigo in new[] { "0050", "0041" })
        {
            // Each code gets its own context and save, so the 0050 records are written before the
            // 0041 ones and the 0041 records are the newest by Id.
            using var db = servicos.Fabrica().CreateDbContext();
            db.Titularidades.Add(new Titularidade { Codigo = codigo, Nome = $"Titular {codigo}", CpfCnpj = codigo });
            db.Clientes.Add(new Cliente { Codigo = codigo, Nome = $"Cliente {codigo}", CpfCnpj = codigo });
            db.Credores.Add(new Credor { Codigo = codigo, Nome = $"Credor {codigo}", CpfCnpj = codigo });
            // Cost-centre codes drop the first character, so "0050" becomes "050" and "0041"
            // becomes "041", matching their three-digit format.
            db.CentroCustos.Add(new CentroCusto { Codigo = codigo[1..], Nome = $"Centro {codigo}" });
            db.SaveChanges();
        }
        Assert.Equal(["0042", "0042", "0042", "042"], await Proximos());
    }

    [Fact]
    public async Task Registo_em_uso_conta_como_relacionado_e_o_livre_nao()
    {
        // These are declared outside the using block so the Ids are still at hand when the
        // services are queried after the context is disposed.
        int titular, livre, bb, santander, contaUsada, contaLivre, caixaUsada, caixaLivre, recibo, boleto,
            venda, prestacao, receitasOperacionais, cliente, clienteLivre, credor, credorLivre, centro, centroLivre;
        using (var db = servicos.Fabrica().CreateDbContext())
        {
            // Single throws unless exactly one record matches, so each lookup also checks that the
            // seed holds that record once.
            titular = db.Titularidades.Single(t => t.Nome == "Titular Padrão").Id;
            bb = db.Bancos.Single(b => b.Codigo == "001").Id;
            santander = db.Bancos.Single(b => b.Codigo == "033").Id;
            recibo = db.Documentos.Single(d => d.Nome == "Recibo").Id;
            boleto = db.Documentos.Single(d => d.Nome == "Boleto").Id;
            venda = db.PlanosFinanceiros.Single(p => p.Descricao == "Venda de Produtos").Id;
            prestacao = db.PlanosFinanceiros.Single(p => p.Descricao == "Prestação de Serviços").Id;
            receitasOperacionais = db.PlanosFinanceiros.Single(p => p.Descricao == "RECEITAS OPERACIONAIS").Id;
            caixaUsada = db.ContasCaixas.Single(c => c.NumeroConta == "0001").Id;
            caixaLivre = db.ContasCaixas.Single(c => c.NumeroConta == "0002").Id;
            cliente = db.Clientes.Single(c => c.Nome == "Cliente Padrão").Id;
            credor = db.Credores.Single(c => c.Nome == "Credor Padrão").Id;
            // Single with no predicate requires the seed to hold exactly one cost centre.
            centro = db.CentroCustos.Single().Id;

            // These are the free counterparts: none of them gets a movement, title, split or
            // advance below.
            var semContas = new Titularidade { Codigo = "0002", Nome = "Sem Contas", CpfCnpj = "1" };
            var outroCentro = new CentroCusto { Codigo = "002", Nome = "Centro Livre" };
            var outroCliente = new Cliente { Codigo = "0002", Nome = "Cliente Livre", CpfCnpj = "2" };
            var outroCredor = new Credor { Codigo = "0002", Nome = "Credor Livre", CpfCnpj = "3" };
            // Both accounts have the same bank and holder. Only the first gets a movement, so the
            // second is the free account.
            var usada = new ContaBanco { BancoId = bb, TitularidadeId = titular, Agencia = "1", NomeAgencia = "A", NumeroConta = "1" };
            var livreConta = new ContaBanco { BancoId = bb, TitularidadeId = titular, Agencia = "2", NomeAgencia = "B", NumeroConta = "2" };
            // Ids are assigned on SaveChanges, so they are read back from the entities only after
            // it.
            db.AddRange(semContas, outroCentro, outroCliente, outroCredor, usada, livreConta);
            db.SaveChanges();
            (livre, centroLivre, clienteLivre, credorLivre, contaUsada, contaLivre) =
                (semContas.Id, outroCentro.Id, outroCliente.Id, outroCredor.Id, usada.Id, livreConta.Id);

            // One movement on the bank account, one on the cash account, both by Recibo, split to Venda.
            foreach (var (caixa, banco) in new (int?, int?)[] { (null, contaUsada), (caixaUsada, null) })
                db.MovimentacoesFinanceiras.Add(new MovimentacaoFinanceira
                {
                    TitularidadeId = titular, DocumentoId = recibo, ValorTotal = 10m, ContaCaixaId = caixa, ContaBancoId = banco,
                    DataMovimentacao = new DateTime(2026, 1, 5),
                    RateiosPlanos = { new RateioPlanoMovimentacao { PlanoFinanceiroId = venda, Percentual = 100m, Valor = 10m } }
                });
            // The payable title goes to the seeded supplier and uses Recibo. No movement or title
            // uses Boleto, which keeps it free.
            var titulo = new TituloPagar
            {
                Codigo = "0001", CredorId = credor, TitularidadeId = titular, DocumentoId = recibo, ValorBruto = 50m, ValorLiquido = 50m,
                Observacoes = "", DataEmissao = new DateTime(2026, 1, 5), DataPrimeiroVencimento = new DateTime(2026, 2, 5)
            };
            db.TitulosPagar.Add(titulo);
            // The split is linked through the TituloPagar navigation because the title has no Id
            // until this SaveChanges.
            db.RateiosCentrosCustoPagar.Add(new RateioCentroCustoPagar { TituloPagar = titulo, CentroCustoId = centro, Percentual = 100m, Valor = 50m });
            // The advance is what puts the seeded client in use. The added client gets none.
            db.ClientesAdiantados.Add(new ClienteAdiantado { ClienteId = cliente, TitularidadeId = titular, ValorCredito = 20m, DataRegistro = new DateTime(2026, 1, 5) });
            db.SaveChanges();
        }

        // The check must hold for the used Id and fail for the free one, so a service that always
        // answers the same way fails it.
        async Task Relacionado(Func<int, Task<bool>> possui, int emUso, int semUso)
        {
            Assert.True(await possui(emUso));
            Assert.False(await possui(semUso));
        }
        // A holder has its cash accounts; a bank its accounts; accounts, documents and plans their movements.
        await Relacionado(Servico<TitularidadeService>().PossuiRelacionamentosAsync, titular, livre);
        // bb has the two added accounts. The test expects Santander to have no account at all.
        await Relacionado(Servico<BancoService>().PossuiRelacionamentosAsync, bb, santander);
        await Relacionado(Servico<ContaBancoService>().PossuiRelacionamentosAsync, contaUsada, contaLivre);
        await Relacionado(Servico<ContaCaixaService>().PossuiRelacionamentosAsync, caixaUsada, caixaLivre);
        // Both movements and the title use Recibo, and nothing uses Boleto.
        await Relacionado(Servico<DocumentoService>().PossuiRelacionamentosAsync, recibo, boleto);
        // Venda carries both movement splits. Prestação de Serviços carries none.
        await Relacionado(Servico<PlanoFinanceiroService>().PossuiRelacionamentosAsync, venda, prestacao);
        // A plan with children is in use even with no entries of its own.
        Assert.True(await Servico<PlanoFinanceiroService>().PossuiRelacionamentosAsync(receitasOperacionais));
        // A supplier and a cost centre by a payable title and its split; a client by an advance.
        await Relacionado(Servico<CredorService>().PossuiRelacionamentosAsync, credor, credorLivre);
        // The single seeded cost centre carries the title's split, and the added one carries
        // nothing.
        await Relacionado(Servico<CentroCustoService>().PossuiRelacionamentosAsync, centro, centroLivre);
        await Relacionado(Servico<ClienteService>().PossuiRelacionamentosAsync, cliente, clienteLivre);
    }
}
