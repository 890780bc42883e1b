/*
 * Fills an Entity Framework Core context with fixed starting rows for creditors, clients, holders,
 * document types, cash accounts, cost centers, banks, units of measure and a three-level chart of
 * financial plans. Most methods follow the same pattern: build the rows in memory, ask the
 * database which are already stored by one key column, add only the missing ones, and save once at
 * the end, so a repeated run inserts nothing new. The financial plan method works differently and
 * skips everything as soon as its table holds any row. The cash-account method reads the holder
 * with code "0001" from the database, so PopularDadosIniciaisTitulares must run and save before
 * PopularDadosIniciaisContaCaixa, or no accounts are created.
 */
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Entities.Projetos;

namespace Horizon.Infra.Data;

/// <summary>
/// Static class of extension methods on AppDbContext, so callers write
/// db.PopularDadosIniciaisBancos() and so on. It keeps no state of its own; each method works only
/// through the context passed in and commits its own changes.
/// </summary>
public static class DbSeeder
{
    // -----------------------
    // Executa os dados iniciais
    // -----------------------

    // -------------------------
    // CREDORES
    // -------------------------
    public static void PopularDadosIniciaisCredores(this AppDbContext db)
    {
        // The seed list holds one creditor. Its CpfCnpj is the key the loop uses to detect an
        // existing row, so changing that value on a database that already holds the old one
        // inserts a second creditor rather than updating the first.
        var credoresIniciais = new List<Credor>
        {
            new Credor
            {
                // Codigo is stored but plays no part in the duplicate check, which compares only
                // CpfCnpj.
                Codigo = "0001",
                Nome = "Credor Padrão",
                NomeFantasia = "Credor Padrão",
                Tipo = "J",
                CpfCnpj = "00.000.000/0000-00",
                RgInscricaoEstadual = "0",
                Email = "credorpadrao@email.com.br",
                Telefone = "(00) 0000-0000",
                Celular = "(00) 0000-0000",
                Logradouro = "Rua Generica",
                Numero = "SN",
                Complemento = "Complemento Generico",
                Bairro = "Centro",
                Cidade = "Belém",
                Uf = "PA",
                Cep = "66.000-000",
                Ativo = true
            }
        };

        // Records whether anything was added, so SaveChanges is skipped when every seed row
        // already exists and a repeated run writes nothing.
        var houveInclusao = false;

        // Each seed row costs one database query for the existence check; with one creditor in the
        // list, that is one query per run.
        foreach (var credorNovo in credoresIniciais)
        {
            // Any is translated into a database query, so it sees only saved rows, not entities
            // added earlier in this loop but still unsaved. Two seed rows sharing a CpfCnpj would
            // therefore both be added.
            var jaExiste = db.Credores.Any(c =>
                c.CpfCnpj == credorNovo.CpfCnpj);

            // Example: on an empty Credores table, Any returns false, the creditor is added and
            // the flag becomes true. On the next run Any returns true, nothing is added and no
            // save happens.
            if (!jaExiste)
            {
                // Add only marks the entity as Added in the change tracker; no SQL runs until the
                // SaveChanges call below.
                db.Credores.Add(credorNovo);
                houveInclusao = true;
            }
        }

        // Everything the loop added is written in a single SaveChanges call. If that call throws,
        // the exception leaves this method uncaught.
        if (houveInclusao)
        {
            db.SaveChanges();
        }
    }

    // -------------------------
    // CLIENTES
    // -------------------------
    public static void PopularDadosIniciaisCliente(this AppDbContext db)
    {
        // Same pattern as the creditors: one client keyed by CpfCnpj. Its CpfCnpj text equals the
        // creditor's, which does not matter, because this check reads only the Clientes set.
        var clientesIniciais = new List<Cliente>
        {
            new Cliente
            {
                // As with creditors, Codigo is stored but not compared. A saved client with this
                // CpfCnpj under any other Codigo blocks the insert.
                Codigo = "0001",
                Nome = "Cliente Padrão",
                NomeFantasia = "Cliente Padrão",
                CpfCnpj = "00.000.000/0000-00",
                Tipo = "J",
                RgInscricaoEstadual = "0",
                Email = "clientepadrao@email.com.br",
                Telefone = "(01) 0000-0000",
                Celular = "(01) 0000-0000",
                Logradouro = "Rua Generica",
                Numero = "SN",
                Complemento = "Complemento Generico",
                Bairro = "Centro",
                Cidade = "Belém",
                Uf = "PA",
                Cep = "66.000-000",
                Ativo = true
            }
        };

        // Stays false when the client already exists, which keeps the method from calling
        // SaveChanges for nothing.
        var houveInclusao = false;

        foreach (var clienteNovo in clientesIniciais)
        {
            // Queries only saved Clientes rows. A client added to the context elsewhere but not
            // yet saved is not seen here.
            var jaExiste = db.Clientes.Any(c =>
                c.CpfCnpj == clienteNovo.CpfCnpj);

            // Example: if a client with this CpfCnpj was saved by an earlier run, Any is true,
            // this branch is skipped and the flag stays false.
            if (!jaExiste)
            {
                db.Clientes.Add(clienteNovo);
                houveInclusao = true;
            }
        }

        // One SaveChanges for the whole loop; with a single seed row, it inserts at most one
        // client.
        if (houveInclusao)
        {
            db.SaveChanges();
        }
    }

    // -------------------------
    // PLANOS FINANCEIROS
    // -------------------------
    public static void PopularDadosIniciaisPlanosFinanceiros(this AppDbContext db)
    {
        // This guard is all or nothing. If the table holds even one plan, none of the tree below
        // is added, so entries appended to this list later never reach a database that was already
        // seeded. On an empty table the whole tree is inserted.
        if (db.PlanosFinanceiros.Any())
            return;

        // Only the two root entries go into this list. Every other plan is reached through the
        // Filhos collections. Each Codigo is the parent's code plus a dotted segment, and Nivel
        // equals the depth: 1 for roots, 2 for groups, 3 for leaves.
        var pais = new List<PlanoFinanceiro>
        {
            // =========================
            // 1 - RECEITAS
            // =========================
            new PlanoFinanceiro
            {
                // Summary nodes in this tree pair Tipo "S" with Analitica false, and leaves pair
                // Tipo "A" with Analitica true. A new entry should follow the same pairing and
                // carry a Nivel one higher than its parent's.
                Codigo = "1",
                Descricao = "RECEITAS",
                Tipo = "S",
                Nivel = 1,
                Analitica = false,
                Ativo = true,
                Filhos = new List<PlanoFinanceiro>
                {
                    new PlanoFinanceiro
                    {
                        // Example of the code path: "1.1" sits under root "1" at Nivel 2, and its
                        // leaves "1.1.01" to "1.1.04" sit at Nivel 3.
                        Codigo = "1.1",
                        Descricao = "RECEITAS OPERACIONAIS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "1.1.01", Descricao = "Venda de Produtos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.1.02", Descricao = "Prestação de Serviços", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.1.03", Descricao = "Pró Labore", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.1.04", Descricao = "Antecipação de Resultados", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "1.2",
                        Descricao = "RECEITAS FINANCEIRAS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "1.2.01", Descricao = "Receita de Aplicação", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.02", Descricao = "Outras Receitas", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.03", Descricao = "Recebimento de Empréstimo Pessoal", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.04", Descricao = "Recebimento de Empréstimo Bancário", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.05", Descricao = "Descontos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.06", Descricao = "Reembolso de Despesas", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.07", Descricao = "Juros Mora", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.2.08", Descricao = "Juros por Capital", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "1.3",
                        Descricao = "IMPOSTOS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "1.3.01", Descricao = "IBS / CBS", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.3.02", Descricao = "PIS Retido na Fonte", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.3.03", Descricao = "CSLL Retido na Fonte", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.3.04", Descricao = "IR Retido na Fonte", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.3.05", Descricao = "ISS Retido na Fonte", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "1.99",
                        Descricao = "MOVIMENTAÇÂO DE CAPITAL",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "1.99.01", Descricao = "Abatimento", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.99.02", Descricao = "Transferência", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "1.99.03", Descricao = "Aportes / Devoluções", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    }
                }
            },

            // =========================
            // 2 - DESPESAS
            // =========================
            new PlanoFinanceiro
            {
                Codigo = "2",
                Descricao = "CUSTOS / DESPESAS",
                Tipo = "S",
                Nivel = 1,
                Analitica = false,
                Ativo = true,
                Filhos = new List<PlanoFinanceiro>
                {
                    new PlanoFinanceiro
                    {
                        // The expenses root "2" has five groups (2.1, 2.2, 2.3, 2.4 and 2.99),
                        // while revenues "1" has four (1.1, 1.2, 1.3 and 1.99). All codes are
                        // written by hand in this list, and nothing in this method generates or
                        // validates them.
                        Codigo = "2.1",
                        Descricao = "CUSTOS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "2.1.01", Descricao = "Simples Nacional - DAS", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.02", Descricao = "CSLL sobre Receita", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.03", Descricao = "PIS / COFINS sobre Receita", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.04", Descricao = "Remuneração de Autônomos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.05", Descricao = "Material Aplicado em Obra", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.06", Descricao = "INSS PJ", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.07", Descricao = "Combustivel", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.08", Descricao = "Empreita de Obra", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.1.09", Descricao = "IBS / CBS", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "2.2",
                        Descricao = "DESPESAS GERAIS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "2.2.01", Descricao = "Água e Esgoto", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.02", Descricao = "Energia Elétrica", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.03", Descricao = "Aluguel", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.04", Descricao = "Streaming", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.05", Descricao = "Taxa Condominial", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.06", Descricao = "Financiamento Habitacional", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.07", Descricao = "Telefone Móvel / Internet Banda Larga", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.08", Descricao = "Energia Elétrica", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.09", Descricao = "Link Dedicado", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.10", Descricao = "Doações", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.12", Descricao = "Deslocamento / Estacionamento", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.13", Descricao = "Certificado Digital", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.14", Descricao = "Taxas Municipais", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.15", Descricao = "Taxas Estaduais", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.16", Descricao = "Taxas Federais", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.17", Descricao = "TLPL", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.18", Descricao = "Taxa Condominial", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.19", Descricao = "Licença de Software", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.20", Descricao = "Copa e Cozinha", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.21", Descricao = "Lanche e Refeição", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.22", Descricao = "Seguros", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.23", Descricao = "Medicamentos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.24", Descricao = "Academia", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.25", Descricao = "Plano de Saúde", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.26", Descricao = "IPTU", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.27", Descricao = "IPVA / Licenciamento", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.28", Descricao = "Utensílios Domesticos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.2.29", Descricao = "Roupas e Perfumaria", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "2.3",
                        Descricao = "DESPESAS FINANCEIRAS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "2.3.01", Descricao = "Juros Mora", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.02", Descricao = "Juros por Capital", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.03", Descricao = "Variação Monetaria", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.04", Descricao = "Despesa Bancária", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.05", Descricao = "Devolução de Emprestimo Pessoal", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.06", Descricao = "Devolução de Emprestimo Bancário", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.07", Descricao = "Descontos Obtidos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.08", Descricao = "IOF", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.09", Descricao = "Financiamento Habitacional", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.3.10", Descricao = "Financiamento Veicular", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "2.4",
                        Descricao = "DESPESAS COM ATIVOS",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "2.4.01", Descricao = "Aquisição de Móveis", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.02", Descricao = "Aquisição de Imóveis", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.03", Descricao = "Aquisição de Softwares", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.04", Descricao = "Aquisição de Equipamentos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.05", Descricao = "Manutenção de Equipamentos", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.06", Descricao = "Manutenção de Móveis", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.4.07", Descricao = "Manutenção de Imóveis / Predial", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    },

                    new PlanoFinanceiro
                    {
                        Codigo = "2.99",
                        Descricao = "MOVIMENTAÇÂO DE CAPITAL",
                        Tipo = "S",
                        Nivel = 2,
                        Analitica = false,
                        Ativo = true,
                        Filhos = new List<PlanoFinanceiro>
                        {
                            new PlanoFinanceiro { Codigo = "2.99.01", Descricao = "Adiantamento", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.99.02", Descricao = "Transferência", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true },
                            new PlanoFinanceiro { Codigo = "2.99.03", Descricao = "Aportes / Devoluções", Tipo = "A", Nivel = 3, Analitica = true, Ativo = true }
                        }
                    }
                }
            }
        };

        // Adding the two roots is enough. EF Core's Add follows navigation properties and marks
        // every reachable untracked child in Filhos as Added too, so the whole tree is queued from
        // two entries, and the parent links are filled in from the object graph when saving.
        db.PlanosFinanceiros.AddRange(pais);
        // One SaveChanges writes the roots, groups and leaves together. No inclusion flag is
        // needed, because reaching this line means the table was empty and there is always
        // something to insert.
        db.SaveChanges();
    }

    // -------------------------
    // TITULARES
    // -------------------------
    public static void PopularDadosIniciaisTitulares(this AppDbContext db)
    {
        // One holder keyed by CpfCnpj. Its Codigo "0001" is the value
        // PopularDadosIniciaisContaCaixa looks up, which is why this method has to run and save
        // first.
        var titularesIniciais = new List<Titularidade>
        {
            new Titularidade
            {
                // If a holder with this CpfCnpj is already saved under another Codigo, this seed
                // row is skipped. The lookup for "0001" in PopularDadosIniciaisContaCaixa then
                // finds nothing, and no cash accounts are seeded.
                Codigo = "0001",
                Nome = "Titular Padrão",
                Tipo = "J",
                CpfCnpj = "00.000.000/0000-00",
                Email = "titularpadrao@email.com.br",
                Ativo = true
            }
        };

        // Set only when the holder is actually added, so a run against an already seeded table
        // ends without SaveChanges.
        var houveInclusao = false;

        foreach (var titularNovo in titularesIniciais)
        {
            // The check compares CpfCnpj against saved Titularidades rows only; the Codigo and
            // Nome of an existing holder are ignored.
            var jaExiste = db.Titularidades.Any(c =>
                c.CpfCnpj == titularNovo.CpfCnpj);

            // Example: on an empty table Any is false, so the holder is queued and saved below. On
            // a second run Any is true and the method returns without writing.
            if (!jaExiste)
            {
                db.Titularidades.Add(titularNovo);
                houveInclusao = true;
            }
        }

        if (houveInclusao)
        {
            // Saving here, instead of leaving the holder only tracked, is what lets the database
            // query in PopularDadosIniciaisContaCaixa find it.
            db.SaveChanges();
        }
    }

    // -------------------------
    // DOCUMENTOS
    // -------------------------
    public static void PopularDadosIniciaisDocumentos(this AppDbContext db)
    {
        // Twelve document types keyed by Codigo. Unlike the creditor, client and holder seeds, the
        // check below compares Codigo, so editing Nome for a code already stored never takes
        // effect through this method.
        var documentosIniciais = new List<Documento>
        {
            new Documento
            {
                // Codigo values must stay distinct within this list, because the existence check
                // only sees saved rows and would let two unsaved entries with the same code
                // through together.
                Codigo = "NFE",
                Nome = "Nota Fiscal Eletrônica",
                Ativo = true
            },

            new Documento
            {
                Codigo = "REC",
                Nome = "Recibo",
                Ativo = true
            },

            new Documento
            {
                Codigo = "NFSE",
                Nome = "Nota Fiscal de Serviços Eletrônica",
                Ativo = true
            },

            new Documento
            {
                Codigo = "DARF",
                Nome = "Documento de Arrecadação Federal",
                Ativo = true
            },

            new Documento
            {
                Codigo = "DAE",
                Nome = "Documento de Arrecadação Estadual",
                Ativo = true
            },

            new Documento
            {
                Codigo = "DAM",
                Nome = "Documento de Arrecadação Municipal",
                Ativo = true
            },

            new Documento
            {
                Codigo = "ADI",
                Nome = "Recibo de Adiantamento",
                Ativo = true
            },

            new Documento
            {
                Codigo = "CT",
                Nome = "Contrato",
                Ativo = true
            },

            new Documento
            {
                Codigo = "SD",
                Nome = "Sem Documento",
                Ativo = true
            },

            new Documento
            {
                Codigo = "BOL",
                Nome = "Boleto",
                Ativo = true
            },

            new Documento
            {
                Codigo = "FAT",
                Nome = "Fatura",
                Ativo = true
            },

            new Documento
            {
                Codigo = "NFCE",
                Nome = "Nota Fiscal de Consumidor Eletrônica",
                Ativo = true
            }
        };

        // Lets the method skip SaveChanges when all twelve codes are already stored.
        var houveInclusao = false;

        // Each run issues up to twelve existence queries, one per document, even when every code
        // is already present.
        foreach (var documentoNovo in documentosIniciais)
        {
            // Exact comparison on Codigo, run in SQL. Whether a stored "nfe" matches "NFE" depends
            // on the database column's collation.
            var jaExiste = db.Documentos.Any(c =>
                c.Codigo == documentoNovo.Codigo);

            // Example: if only "NFE" and "REC" are stored, the other ten documents are added and
            // saved in one call.
            if (!jaExiste)
            {
                db.Documentos.Add(documentoNovo);
                houveInclusao = true;
            }
        }

        // A single SaveChanges inserts every document queued by the loop; none are written if it
        // throws.
        if (houveInclusao)
        {
            db.SaveChanges();
        }
    }

    // -------------------------
    // CONTA-CAIXA
    // -------------------------
    public static void PopularDadosIniciaisContaCaixa(this AppDbContext db)
    {
        // Busca titular padrão pelo código
        var titular = db.Titularidades
            .FirstOrDefault(t => t.Codigo == "0001");

        // FirstOrDefault queries the database, so a holder that was only added to the context and
        // not yet saved is not found here.
        if (titular is null)
            return; // titular ainda não existe, não popula

        // Both accounts point at the same holder through TitularidadeId, copied from the row just
        // read, so they depend on its stored Id.
        var contacaixaIniciais = new List<ContaCaixa>
        {
            new ContaCaixa
            {
                // NumeroConta is the duplicate key for accounts. "0001" and "0002" are checked
                // separately, so if only one exists, the other is still added. Both start with
                // SaldoInicial 0m.
                NumeroConta = "0001",
                NomeConta = "Conta Caixa",
                TitularidadeId = titular.Id,
                DataInicializacao = new DateTime(2024, 1, 1),
                SaldoInicial = 0m,
                Ativo = true
            },

            new ContaCaixa
            {
                NumeroConta = "0002",
                NomeConta = "Conta Abatimento",
                TitularidadeId = titular.Id,
                DataInicializacao = new DateTime(2024, 1, 1),
                SaldoInicial = 0m,
                Ativo = true
            }
        };

        // Stays false when both account numbers already exist, so no save is attempted.
        var houveInclusao = false;

        foreach (var contacaixaNovo in contacaixaIniciais)
        {
            // The check looks at NumeroConta alone, across all holders, so an account "0001"
            // belonging to a different holder also blocks the seed row.
            var existe = db.ContasCaixas
                .Any(c => c.NumeroConta == contacaixaNovo.NumeroConta);

            // Example: with "0001" stored and "0002" missing, only "Conta Abatimento" is queued,
            // and the flag turns true.
            if (!existe)
            {
                db.ContasCaixas.Add(contacaixaNovo);
                houveInclusao = true;
            }
        }

        if (houveInclusao)
        {
            // Writes the queued accounts together with their TitularidadeId values in one call.
            db.SaveChanges();
        }
    }

    // -------------------------
    // CENTRO DE CUSTO
    // -------------------------
    public static void PopularDadosIniciaisCentroCusto(this AppDbContext db)
    {
        // One cost center keyed by Codigo. Nome is not compared, so renaming it here has no effect
        // on a database that already holds code "0001".
        var centrocustoIniciais = new List<CentroCusto>
        {
            new CentroCusto
            {
                Codigo = "0001",
                Nome = "Centro de Custo Padrão",
                Ativo = true
            }
        };

        // Prevents an empty SaveChanges when the cost center is already stored.
        var houveInclusao = false;

        foreach (var centrocustoNovo in centrocustoIniciais)
        {
            // Queries saved CentroCustos rows only. An unsaved cost center with the same code
            // tracked elsewhere in the context would not be seen.
            var jaExiste = db.CentroCustos.Any(c =>
                c.Codigo == centrocustoNovo.Codigo);

            // Example: on an empty table the cost center is added and the flag turns true; on
            // later runs the branch is skipped.
            if (!jaExiste)
            {
                db.CentroCustos.Add(centrocustoNovo);
                houveInclusao = true;
            }
        }

        if (houveInclusao)
        {
            db.SaveChanges();
        }
    }

    // -------------------------
    // BANCOS
    // -------------------------
    public static void PopularDadosIniciaisBancos(this AppDbContext db)
    {
        // Twelve banks keyed by their Codigo text. The comparison is on the exact string, so "001"
        // and "1" are different keys, and the leading zeros must be kept.
        var bancosIniciais = new List<Banco>
        {
            new Banco { Codigo = "001", Nome = "Banco do Brasil S/A", Ativo = true },
            new Banco { Codigo = "033", Nome = "Banco Santander (Brasil) S.A", Ativo = true },
            new Banco { Codigo = "037", Nome = "Banpará (Banco do Estado do Pará S.A.)", Ativo = true },
            new Banco { Codigo = "070", Nome = " BRB (Banco de Brasília S.A.)", Ativo = true },
            new Banco { Codigo = "077", Nome = " Banco Inter S.A.", Ativo = true },
            new Banco { Codigo = "104", Nome = "Caixa Econômica Federal", Ativo = true },
            new Banco { Codigo = "237", Nome = "Banco Bradesco S.A", Ativo = true },
            new Banco { Codigo = "260", Nome = "Nu Pagamentos S.A. (Nubank)", Ativo = true },
            new Banco { Codigo = "341", Nome = "Itaú Unibanco S.A.", Ativo = true },
            new Banco { Codigo = "422", Nome = "Banco Safra S.A.", Ativo = true },
            new Banco { Codigo = "655", Nome = "Banco Votorantim S.A. (BV)", Ativo = true },
            new Banco { Codigo = "323", Nome = "Mercado Pago IP Ltda", Ativo = true }
        };

        // Set by any newly added bank; one missing code is enough to trigger a save.
        var houveInclusao = false;

        foreach (var bancoNovo in bancosIniciais)
        {
            // One query per bank on every run, twelve in all, even when every code already exists.
            var jaExiste = db.Bancos.Any(b =>
                b.Codigo == bancoNovo.Codigo);

            // Example: if only "001" and "104" are stored, the remaining ten banks are queued and
            // saved together below.
            if (!jaExiste)
            {
                db.Bancos.Add(bancoNovo);
                houveInclusao = true;
            }
        }

        if (houveInclusao)
        {
            // Writes every bank added in the loop in a single call; an exception here propagates
            // to the caller.
            db.SaveChanges();
        }
    }


    // -------------------------
    // UNIDADES DE MEDIDA
    // -------------------------
    public static void PopularDadosIniciaisUnidadeMedida(this AppDbContext db)
    {
        // Fourteen units of measure keyed by Codigo. The codes are short lowercase strings, and
        // because the comparison runs in SQL, whether "KG" matches "kg" depends on the column's
        // collation.
        var unidadesMedidaIniciais = new List<UnidadeMedida>
        {
            new UnidadeMedida { Codigo = "unid", Descricao = "Unidade", Ativo = true },
            new UnidadeMedida { Codigo = "m2", Descricao = "Metro Quadrado", Ativo = true },
            new UnidadeMedida { Codigo = "m3", Descricao = "Metro Cúbico", Ativo = true },
            new UnidadeMedida { Codigo = "m", Descricao = "Metro linear", Ativo = true },
            new UnidadeMedida { Codigo = "l", Descricao = "Litro", Ativo = true },
            new UnidadeMedida { Codigo = "g", Descricao = "Grama", Ativo = true },
            new UnidadeMedida { Codigo = "vb", Descricao = "Verba", Ativo = true },
            new UnidadeMedida { Codigo = "bd", Descricao = "Balde de 3,6 litros", Ativo = true },
            new UnidadeMedida { Codigo = "pct", Descricao = "Pacote", Ativo = true },
            new UnidadeMedida { Codigo = "sc", Descricao = "Saco", Ativo = true },
            new UnidadeMedida { Codigo = "kg", Descricao = "Quilograma", Ativo = true },
            new UnidadeMedida { Codigo = "ton", Descricao = "Tonelada", Ativo = true },
            new UnidadeMedida { Codigo = "h", Descricao = "Hora", Ativo = true },
            new UnidadeMedida { Codigo = "km", Descricao = "Quilômetro", Ativo = true }
        };

        // Lets the method skip SaveChanges when all fourteen codes are already stored.
        var houveInclusao = false;

        foreach (var unidademedidaNova in unidadesMedidaIniciais)
        {
            // Each unit costs one existence query, so a run issues fourteen queries before
            // deciding whether to save.
            var jaExiste = db.UnidadesMedida.Any(u =>
                u.Codigo == unidademedidaNova.Codigo);

            // Example: on a table that already holds "m" and "kg", the other twelve units are
            // added and the flag turns true.
            if (!jaExiste)
            {
                db.UnidadesMedida.Add(unidademedidaNova);
                houveInclusao = true;
            }
        }

        if (houveInclusao)
        {
            // One SaveChanges for every unit queued above; if nothing was added, this line is
            // never reached.
            db.SaveChanges();
        }
    }
}
