/*
 * Lists seventeen property names of a scheduled obligation as enum members; their integer values
 * follow declaration order from Id as 0, so reordering members changes them.
 */
namespace Domain.Obrigacoes
{
    /// <summary>Propriedades das obrigações agendadas/atribuídas, registradas em <c>loadedProperties</c>.</summary>
    public enum ObrigacoesAgendadasBOLoaded
    {
        Id,
        TimeStamp,
        Chave,
        IdCliente,
        IdObrigacao,
        Usuario,
        IdUsuario,
        DataAgendada,
        Nome,
        Situacao,
        NumeroDocumento,
        DataDaUltimaAtualizacao,
        Observacao,
        Dia,
        MesInicial,
        AnoInicial,
        Email
    }
}
