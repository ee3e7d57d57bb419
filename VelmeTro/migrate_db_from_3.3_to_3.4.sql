-- Store version 3.3 to 3.4: sets the version row.
update settings set value='3.4' where id='3B2C589B';
