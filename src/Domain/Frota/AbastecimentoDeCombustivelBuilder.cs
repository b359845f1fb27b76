/*
 * Turns a batch of Nuntec fueling records into fuel-supply business objects. Each record's fuel,
 * vehicle, storage location and optional operation are resolved through dictionaries keyed by
 * their Nuntec codes. Those lookups are loaded once per call, and records are then processed in
 * start-time order, with every unresolved reference collected as a message. The call is
 * all-or-nothing: if any record has a problem, one exception carrying every message is thrown and
 * no objects are returned.
 */
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Imobilizado;
using Domain.interfaces;
using Domain.Nuntec;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.Frota
{
    public class AbastecimentoDeCombustivelBuilder
    {
        private readonly IRepositorio repositorio;

        public AbastecimentoDeCombustivelBuilder(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public List<AbastecimentoDeCombustivelBO> Build(fuelings fuelings)
        {
            var abastecimentos = new List<AbastecimentoDeCombustivelBO>();
            var erros = new StringBuilder();

            // An empty or null item list returns an empty list before any repository call is made.
            if (fuelings.Itens == null || !fuelings.Itens.Any())
                return abastecimentos;

            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();

            // ToDictionary throws if two records share the same Nuntec code, and records without a
            // code are skipped, so they can never be matched.
            var itensDeEstoque = repositorio.ItensDeEstoque.Lista().Where(i => i.InfoCombustivel?.CodigoNuntec != null).ToDictionary(i => i.InfoCombustivel.CodigoNuntec);
            var itensDeImobilizado = repositorio.ItensDoImobilizado.ListaItensAtivos().Where(i => i.CodigoNuntec != null).ToDictionary(i => i.CodigoNuntec);
            var locaisDeArmazenagem = repositorio.LocaisDeArmazenagem.ListaLocais().Where(l => l.CodigoNuntec != null).ToDictionary(l => l.CodigoNuntec);
            var operacoes = repositorio.OperacoesAgricolas.Lista().Where(o => o.CodigoNuntec != null).ToDictionary(o => o.CodigoNuntec);

            foreach (var fueling in fuelings.Itens.OrderBy(f => f.StartAt))
            {
                var erro = new StringBuilder();
                // The agricultural year is queried once per record, by the calendar date of its
                // start time.
                var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(fueling.StartAt.Date);

                if (anoAgricola == null)
                    erro.AppendLine($"Fueling id {fueling.Id}: Ano exercício relativo a {fueling.StartAt.Date:dd/MM/yyyy} não cadastrado");

                // The fuel id goes through ToInt before lookup so it can be compared with the
                // stock dictionary's numeric keys.
                var itemDeEstoque = itensDeEstoque.ContainsKey(fueling.Pointing.FuelId.ToInt()) ? itensDeEstoque[fueling.Pointing.FuelId.ToInt()] : null;

                if (itemDeEstoque == null)
                    erro.AppendLine($"Fueling id {fueling.Id}: Item de estoque relacionado ao código Nuntec {fueling.Pointing.FuelId} não cadastrado");

                var itemDeImobilizado = itensDeImobilizado.ContainsKey(fueling.VehicleId) ? itensDeImobilizado[fueling.VehicleId] : null;

                if (itemDeImobilizado == null)
                    erro.AppendLine($"Fueling id {fueling.Id}: Veículo/máquina relacionado ao código Nuntec {fueling.VehicleId} não cadastrado");

                var localDeArmazenagem = locaisDeArmazenagem.ContainsKey(fueling.Station) ? locaisDeArmazenagem[fueling.Station] : null;

                if (localDeArmazenagem == null)
                    erro.AppendLine($"Fueling id {fueling.Id}: Local de armazenagem relacionado ao código Nuntec {fueling.Station} não cadastrado");

                // The operation is optional: an OperationId of zero or less leaves it null with no
                // error, and only a positive id that is not found is reported.
                var operacao = (fueling.OperationId > 0 && operacoes.ContainsKey(fueling.OperationId)) ? operacoes[fueling.OperationId] : null;

                if (fueling.OperationId > 0 && operacao == null)
                    erro.AppendLine($"Fueling id {fueling.Id}: Operação relacionada ao código Nuntec {fueling.OperationId} não cadastrado");

                // A record with any error is left out and its messages are kept, and the loop goes
                // on so every record's problems end up in one report.
                if (erro.Length > 0)
                    erros.Append(erro);
                else
                {
                    // Reaching here means every required lookup succeeded, so the dereferences
                    // below cannot hit null.
                    var abastecimento = new AbastecimentoDeCombustivelBO
                    {
                        DataEHora = fueling.StartAt,
                        DataReferencia = fueling.StartAt.Date,
                        HorimetroOdometro = (int)(fueling.Hourmeter > 0 ? fueling.Hourmeter : fueling.Odometer),
                        IdAnoAgricola = anoAgricola.Id,
                        IdItemDeEstoque = itemDeEstoque.Id,
                        IdItemDeImobilizado = itemDeImobilizado.Id,
                        IdLocalDeArmazenagem = localDeArmazenagem.Id,
                        IdOperacao = operacao?.Id,
                        IdOrigem = fueling.Id,
                        IdUsuario = usuario.Id,
                        Origem = "Nuntec",
                        Quantidade = -fueling.Pointing.Amount,
                        Repositorio = repositorio
                    };

                    abastecimentos.Add(abastecimento);
                }
            }

            // Throwing here discards the objects already built, so callers get either every record
            // or an exception.
            if (erros.Length > 0)
                throw new Exception(erros.ToString());

            return abastecimentos;
        }
    }
}
